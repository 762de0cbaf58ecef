/*
 * Plays the reveal for friend-point card draws and lets the player draw again from the same
 * screen. Awake builds hidden card displays under image, loads the effects and sound, and finds
 * the buttons and label by child name. Play disables the three buttons and starts Play2, which
 * reveals each item in turn and then re-enables them. Repeat draws here send CMCardDraw and feed
 * the reply's items into the same playback.
 */
using UnityEngine;
using System.Collections;
using GameNetwork;

/// <summary>
/// 友情点抽卡展示页面
/// </summary>
public class FriendDrawPlayPage : Page {

    public GameObject heroDockPrefab;
    public UILabel heroNameLabel;
    public GameObject image;
    /// <summary>
    /// Play2 waits this many seconds after each reveal, so ten items at the default of 1 take about
    /// ten seconds before the buttons return.
    /// </summary>
    public float delay = 1f;
    public ParticleSystem particle;

    private UILabel friendPtLabel;
    private GameObject closeBtn;
    private GameObject drawOneBtn;
    private GameObject drawTenBtn;
    private Hero_Dock hero;
    private Hero_Dock cardFragment;
    private GameNetwork.ItemInfo[] items;
    private bool drawComplete = false;           // 抽到点东西了才能点击进入详情界面
    private GameObject crystalDropDown;                      // 钻石抽卡 钻石下落特效
    private GameObject crystalDrop2;                         // 钻石抽卡 钻石爆炸特效

    // 音效
    private AudioSource myAS;
    private AudioClip cardAppearClip;
    private GameObject Effect_FriendDrop;

    /// <summary>
    /// hero and cardFragment are two separate instances of heroDockPrefab under image, and both
    /// start inactive; Play2 shows every item through hero and switches its isFragment flag per
    /// item.
    /// </summary>
    void Awake() {
        var hero_DockGO = NGUITools.AddChild(image, heroDockPrefab);
        hero = hero_DockGO.GetComponent<Hero_Dock>();
        hero.magnifier = 0.78125f;
        hero_DockGO.SetActive(false);

        hero_DockGO = NGUITools.AddChild(image, heroDockPrefab);
        cardFragment = hero_DockGO.GetComponent<Hero_Dock>();
        hero_DockGO.SetActive(false);
        Effect_FriendDrop = Resources.Load(Spells.newEffect + "Effect_FriendDrop") as GameObject;
        crystalDropDown = Resources.Load(Spells.newEffect + "Effect_CrystalDropDown") as GameObject;      // 钻石下落特效
        crystalDrop2 = Resources.Load(Spells.newEffect + "Effect_CrystalDrop2") as GameObject;             // 钻石爆炸特效
        myAS = gameObject.AddComponent<AudioSource>();  // 友情点抽卡播放展示页面的音效
        cardAppearClip = Resources.Load("Audio/drawCard_cardAppear") as AudioClip;

        // The buttons and the point label are matched by exact child name, and each field stays
        // null if no child has that name.
        var trans = gameObject.GetComponentsInChildren<Transform>();
        for (int i = 0; i < trans.Length; i++) {
            if ("drawOneBtn" == trans[i].name) {
                drawOneBtn = trans[i].gameObject;
            } else if ("drawTenBtn" == trans[i].name) {
                drawTenBtn = trans[i].gameObject;
            } else if ("closeBtn" == trans[i].name) {
                closeBtn = trans[i].gameObject;
            } else if ("friendPtLabel" == trans[i].name) {
                friendPtLabel = trans[i].GetComponent<UILabel>();
            }
        }
    }

    /// <summary>
    /// Stores the array reference; OnShowHeroInfoClick later reads its last element.
    /// </summary>
    public void SetItems(ItemInfo[] items) {
        this.items = items;
    }

    public override float HidePageInfo() {
        return 0.01f;
    }

    public override float ShowPageInfo() {
        // Hides the card display and its name so nothing from an earlier reveal shows until Play2
        // runs.
        friendPtLabel.text = GameManager.instance.playerManager.playerData.friendPoint.ToString();
        NGUITools.SetActive(hero.gameObject, false);
        NGUITools.SetActive(heroNameLabel.gameObject, false);
        return base.ShowPageInfo();
    }

    void OnCloseClick() {

        var gameGUI = NGUITools.FindInParents<GameGUI>(gameObject);
        if (gameGUI) {
            gameGUI.SendMessage("ToMallPage");
        }
    }

    /// <summary>
    /// Uses the same local checks as the opening page: bag room first, then at least one affordable
    /// draw.
    /// </summary>
    void OnDrawOneClick() {

        if (GameManager.instance.heroManager.isFull) {
            FeedBack(StringResource.MSG_CARDBAG_IS_FULL);
            return;
        }
        if (GameManager.instance.playerManager.GetFriendPointCanDrawCardTime() < 1) {
            Log_QL.Debug("Friend point not enough. " + GameManager.instance.playerManager.playerData.friendPoint );
            FeedBack(StringResource.MSG_FRIENDPOINT_NOT_ENOUGH);
            return;
        }
        GameNetwork.Server.instance.Send(new GameNetwork.CMCardDraw { count = 1 }, new EventReceiver(gameObject, "OnDraw1Response"));
    }

    void OnDraw1Response(EventReceiver r) {
        // Any other message type is ignored, and this test also rules out null before the cast.
        if (!(r.message is GameNetwork.SMCardDraw)) {
            return;
        }
        var msg = r.message as GameNetwork.SMCardDraw;
        if (msg.errCode != (int)ERROR_CODE.SUCCESS) {
            Log_QL.Warn("SMCardDraw response error. " + msg.errCode);
            return;
        }

        // Replaces the stored items, so a later hero-info click refers to the last card of this
        // draw.
        items = msg.items;
        Play();
    }

    void OnDraw10Click() {
        if (GameManager.instance.heroManager.isFull) {
            FeedBack(StringResource.MSG_CARDBAG_IS_FULL);
            return;
        }
        if (GameManager.instance.playerManager.GetFriendPointCanDrawCardTime() < 10) {
            Log_QL.Debug("Friend point not enough. " + GameManager.instance.playerManager.playerData.friendPoint );
            FeedBack(StringResource.MSG_FRIENDPOINT_NOT_ENOUGH);
            return;
        }
        GameNetwork.Server.instance.Send(new GameNetwork.CMCardDraw { count = 10 }, new EventReceiver(gameObject, "OnDraw10Response"));
    }

    private void OnDraw10Response(EventReceiver r) {
        if (!(r.message is GameNetwork.SMCardDraw)) {
            return;
        }
        var msg = r.message as GameNetwork.SMCardDraw;
        if (msg.errCode != (int)ERROR_CODE.SUCCESS) {
            Log_QL.Warn("SMCardDraw response error. " + msg.errCode);
            return;
        }
        ShowOneDraw(msg.items);
    }

    void ShowOneDraw(ItemInfo[] items) {
        SetItems(items);
        Play();
    }

    void Play() {
        // The buttons are toggled with SendMessage, so each button object must handle DisableBtn
        // and, later, EnableBtn.
        drawOneBtn.SendMessage("DisableBtn");
        drawTenBtn.SendMessage("DisableBtn");
        closeBtn.SendMessage("DisableBtn");
        StartCoroutine(Play2());
    }

    /// <summary>
    /// Runs as a coroutine, so reveals are spaced by WaitForSeconds pauses; if items is empty, the
    /// loop is skipped and the buttons come back at once.
    /// </summary>
    IEnumerator Play2() {
        myAS.loop = false;
        myAS.clip = cardAppearClip;
        friendPtLabel.text = GameManager.instance.playerManager.playerData.friendPoint.ToString();

        for (int i = 0; i < items.Length; i++) {
            var item = items[i];
            Data.CardData cardData;
            // Any item that is not a card is read as a fragment and mapped through the fragment
            // table to its card, so hero always shows full card data, with isFragment marking the
            // difference.
            if (item.itemType == (int)ITEM_TYPE.IT_CARD) {
                hero.isFragment = false;
                var card = item.GetItem<CardInfo>();
                cardData = DAO.CardTable.GetCardData(card.cardId);
            } else {
                var fragment = items[i].GetItem<FragmentInfo>();
                cardData = DAO.CardTable.GetCardData(DAO.CardFragmentListTable.GetCardData(fragment.fragmentId).cardId);
                hero.isFragment = true;
            }
            NGUITools.AddChild(hero.transform.parent.gameObject, Effect_FriendDrop);
            hero.cardData = cardData;
            heroNameLabel.text = cardData.name;
            NGUITools.SetActive(heroNameLabel.gameObject, true);
            NGUITools.SetActive(hero.gameObject, true);
            hero.Float();
            image.SetActive(true);

            // Restarts the scale tween from its beginning so each item replays the same scaling,
            // even if the previous tween has not finished.
            var tween = image.GetComponent<TweenScale>();
            tween.ResetToBeginning();
            tween.Play(true);
            particle.Play();
            myAS.Play();

            // Set after the first reveal, so hero info can open as soon as anything has been
            // shown, even partway through the sequence.
            drawComplete = true;
            yield return new WaitForSeconds(delay);
        }
        drawOneBtn.SendMessage("EnableBtn");
        drawTenBtn.SendMessage("EnableBtn");
        closeBtn.SendMessage("EnableBtn");
    }

    void Play(int index) {
        var item = items[index];
        if (item.itemType == (int)ITEM_TYPE.IT_CARD) {
            var card = item.GetItem<CardInfo>();
            hero.cardData = DAO.CardTable.GetCardData(card.cardId);
            hero.gameObject.SetActive(true);
            cardFragment.gameObject.SetActive(false);
            heroNameLabel.text = hero.cardData.name;
            hero.magnifier = 0.78125f;
            hero.Float();
            NGUITools.AddChild(hero.transform.parent.gameObject, Effect_FriendDrop);
        } else if (item.itemType == (int)ITEM_TYPE.IT_FRAGMENT) {
            var fragment = items[index].item as FragmentInfo;
            cardFragment.cardData = DAO.CardTable.GetCardData(DAO.CardFragmentListTable.GetCardData(fragment.fragmentId).cardId);
            cardFragment.gameObject.SetActive(true);
            hero.gameObject.SetActive(false);
            heroNameLabel.text = cardFragment.cardData.name;
            cardFragment.isFragment = true;
            cardFragment.magnifier = 0.78125f;
            cardFragment.Float();
        }

        var tween = image.GetComponent<TweenScale>();
        tween.ResetToBeginning();
        tween.Play(true);
        particle.Play();
    }

    /// <summary>
    /// Opens the hero page only after a reveal, and only when the last drawn item is a card;
    /// fragments and heroes that are not found do nothing.
    /// </summary>
    void OnShowHeroInfoClick() {
        if (!drawComplete) {
            return;
        }
        if (items == null || items.Length == 0) {
            return;
        }
        var item = items[items.Length - 1];
        if (item.itemType == (int)ITEM_TYPE.IT_CARD) {
            var card = item.GetItem<CardInfo>();
            // The hero is looked up by the card's uid in the player's collection, and a null
            // result means the page does not switch.
            HeroInfoPage.instance.hero2Show = GameManager.instance.heroManager.GetHeroInfo(card.uid);
            if (HeroInfoPage.instance.hero2Show != null) {
                GameGUI.instance.SendMessage("ToSingleHeroPage");
            }
        }
    }
}
