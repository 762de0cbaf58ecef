/*
 * Runs a gold-cost card draw page. ShowPageInfo resets the visuals, starts the door animation and
 * asks the server for the draw state. OnStateResponse then fills in the cost, the multiplier, the
 * countdown and canDraw. OnDrawClick checks canDraw, bag space and gold, disables the buttons, and
 * sends either the NEWER draw request or a regular single draw. Each reply updates the labels and
 * starts Play2, which shows the first drawn item on the dock and re-enables the buttons. Handlers
 * are reached by name through EventReceiver, Invoke, StartCoroutine and SendMessage strings.
 */
using UnityEngine;
using System.Collections;
using Data;
using DAO;
using System.Collections.Generic;
using GameNetwork;

public class GoldDrawPlayPage : Page
{
    public GameObject heroPrefab;
    /// <summary>
    /// Static handle to this page's object, set in Awake; a later instance overwrites it.
    /// </summary>
    public static GameObject goldDrawPlayPage;

    public UILabel labelResetTime;
    public UILabel scalerLabel;
    /// <summary>
    /// Found in Awake by child name, like the other non-public fields below.
    /// </summary>
    UILabel crystalCostLabel;
    public UILabel heroNameLabel;
    public UILabel crystalCountLabel;

    public GameObject image;

    Hero_Dock hero_dock;

    /// <summary>
    /// Cost of the next draw, set by SetCard or by server replies and compared with the player's
    /// gold in OnDrawClick.
    /// </summary>
    int needGold;
    /// <summary>
    /// Play2 reads only items[0], so an empty array throws there.
    /// </summary>
    ItemInfo[] items;

    bool canDraw;
    /// <summary>
    /// Time.time at which draws reset; while it is 0 FixedUpdate shows nothing.
    /// </summary>
    float resetTime;

    bool drawComplete;

    GameObject drawBtn;
    UISprite drawSprite;
    GameObject closeBtn;

    AudioClip cardAppearClip;
    AudioSource myAS;

    Animation scalerLabelAnim;

    Animation doorAnim;
    const string anim_drawPageDoorOpen = "drawPageDoorOpen";

    GameObject lightBeamObj;
    GameObject dockShielderObj;

    GameObject fireLeft;
    GameObject fireRight;

    GameObject blackMask;

    Animation anim;

    // Shows on main panel:click here
    GameObject clickTexObj;
    GameObject enterTexObj;

    ParticleSystem particleLeft;
    ParticleSystem particleRight;

    GameObject redMaskObj;
    UILabel instruLabel;

    /// <summary>
    /// ShowPageInfo plays this clip at speed 0 to hold it at its start, and a speed of 100 later
    /// jumps it to its end.
    /// </summary>
    const string pageAnim = "goldDrawPlayPageAppear";
    const string scalerLabelAnimName = "scalerLabelAnim";

    UIPanel uiPanel;

    /// <summary>
    /// True when the page was opened during the NEWER draw step; OnPlayIsOver then points at the
    /// close button.
    /// </summary>
    bool playForNewer;

    /// <summary>
    /// Effect prefabs loaded in Awake; Play2 adds crystalDropDown under the dock's parent.
    /// </summary>
    public static GameObject crystalDropDown;
    public static GameObject crystalDrop2;

    /// <summary>
    /// Backing field for drawTime, whose setter also rewrites instruLabel.
    /// </summary>
    int _drawTime;

    void Awake()
    {
        goldDrawPlayPage = gameObject;

        cardAppearClip = Resources.Load("Audio/drawCard_cardAppear") as AudioClip;
        crystalDropDown = Resources.Load(Spells.newEffect + "Effect_CrystalDropDown") as GameObject;
        crystalDrop2 = Resources.Load(Spells.newEffect + "Effect_CrystalDrop2") as GameObject;

        myAS = gameObject.AddComponent<AudioSource>();
        myAS.playOnAwake = false;

        // Fields are matched by exact child name, and a missing or renamed child leaves its field
        // null, so later calls on it throw.
        Transform[] tArray = GetComponentsInChildren<Transform>();
        for (int i = 0; i < tArray.Length; ++i)
        {
            if ("drawBtn" == tArray[i].name)
            {
                drawBtn = tArray[i].gameObject;
            }
            else if ("drawLabel" == tArray[i].name)
            {
                drawSprite = tArray[i].GetComponent<UISprite>();
            }
            else if ("closeBtn" == tArray[i].name)
            {
                closeBtn = tArray[i].gameObject;
            }
            else if ("crystalCountLabel" == tArray[i].name)
            {
                crystalCountLabel = tArray[i].GetComponent<UILabel>();
            }
            else if ("crystalCostLabel" == tArray[i].name)
            {
                crystalCostLabel = tArray[i].GetComponent<UILabel>();
            }
            else if ("door" == tArray[i].name)
            {
                doorAnim = tArray[i].GetComponent<Animation>();
                // Samples the door clip at frame 0 so the door shows closed, then stops it so it
                // does not run until ShowPageInfo plays it.
                doorAnim[anim_drawPageDoorOpen].normalizedTime = 0.0f;
                doorAnim.Sample();
                doorAnim.Stop();
            }
            else if ("hero_dock" == tArray[i].name)
            {
                hero_dock = tArray[i].GetComponent<Hero_Dock>();
            }
            else if ("call_lightBeam" == tArray[i].name)
            {
                lightBeamObj = tArray[i].gameObject;
            }
            else if ("fire_left" == tArray[i].name)
            {
                fireLeft = tArray[i].gameObject;
            }
            else if ("fire_right" == tArray[i].name)
            {
                fireRight = tArray[i].gameObject;
            }
            else if ("labelsPanel" == tArray[i].name)
            {
                uiPanel = tArray[i].GetComponent<UIPanel>();
            }
            else if ("blackMask" == tArray[i].name)
            {
                blackMask = tArray[i].gameObject;
            }
            else if ("dock_shielder" == tArray[i].name)
            {
                dockShielderObj = tArray[i].gameObject;
            }
            else if ("clickTex" == tArray[i].name)
            {
                clickTexObj = tArray[i].gameObject;
            }
            else if ("enterTex" == tArray[i].name)
            {
                enterTexObj = tArray[i].gameObject;
            }
            else if ("particleLeft" == tArray[i].name)
            {
                particleLeft = tArray[i].GetComponent<ParticleSystem>();
            }
            else if ("particleRight" == tArray[i].name)
            {
                particleRight = tArray[i].GetComponent<ParticleSystem>();
            }
            else if ("sCardRedMask" == tArray[i].name)
            {
                redMaskObj = tArray[i].gameObject;
            }
            else if ("instruLabel" == tArray[i].name)
            {
                instruLabel = tArray[i].GetComponent<UILabel>();
            }
        }

        // scalerLabel must be assigned in the inspector, because its parent holds the Animation;
        // doubling the speed, for example from 1 to 2, halves the pop time.
        scalerLabelAnim = scalerLabel.transform.parent.GetComponent<Animation>();
        scalerLabelAnim[scalerLabelAnimName].speed *= 2f;

        anim = gameObject.GetComponent<Animation>();
    }

    void FixedUpdate()
    {
        if (resetTime == 0.0f)
            return;

        // Seconds left are truncated to an int and clamped at 0 once the reset time has passed.
        int timeLeft = (int)(resetTime - Time.time);

        if (timeLeft < 0)
            timeLeft = 0;

        // Shows hours and minutes only; for example 3725 s gives 3725/3600 = 1 → "01" and
        // (3725/60)%60 = 2 → "02", so the label reads "01:02".
        labelResetTime.text = string.Format(StringResource.TEXT_GOLD_DRAW_RESET_TIME, ((timeLeft / 3600).ToString("00") + ":" + ((timeLeft / 60) % 60).ToString("00")));

    }

    /// <summary>
    /// Later state and draw replies overwrite both values.
    /// </summary>
    public void SetCard(int needGold, ItemInfo[] items)
    {
        this.needGold = needGold;
        this.items = items;
    }

    public override float HidePageInfo()
    {
		// At the NEWER equip step on level 2, leaving the page also turns off the black mask.
		if (NEWER.guideStep == NEWER.LEVEL2_EQUIPNEWCARD && playerLevel == 2) {
			gameGUI.SetBlackMaskActive(false);
		}
		hero_dock.GetComponent<Animation>().Stop();
		// Short hide delay returned to the base Page.
		return 0.01f;
    }


    void RevealLabels()
    {
        StartCoroutine("RevealLabels2");
    }

    IEnumerator RevealLabels2()
    {
        // Each step waits a tenth of the clip length; alpha rises by 0.1 per step, so the fade
        // takes about the clip length, for example 2 s gives 0.2 s steps.
        float inter = anim[pageAnim].length / 10f;
        WaitForSeconds wfs = new WaitForSeconds(inter);

        uiPanel.alpha = 0f;

        while (uiPanel.alpha < 1f)
        {
            uiPanel.alpha += 0.1f;

            yield return wfs;
        }

        // Clamps any float drift left by the 0.1 increments.
        uiPanel.alpha = 1f;
    }

    void OnDoorOpend()
    {
        // Waits 0.7 s after the door opens before finishing the page animation.
        Invoke("OnDoorOpendLater", 0.7f);
    }

    void OnDoorOpendLater()
    {
        // Rushes the page animation to its end, then fades the labels in from alpha 0.
        anim[pageAnim].speed = 100f;
        uiPanel.alpha = 0f;
        RevealLabels();
    }

    void OnHeroClicked()
    {
        // Opens the hero page only when the dock card is floating.
        if (hero_dock.isFloating)
        {
            HeroInfoPage.instance.hero2Show = hero_dock.heroInfo;
            gameGUI.SendMessage("ToSingleHeroPage");
        }
    }

    public override float ShowPageInfo()
    {
        // Holds the page animation at its start until OnDoorOpendLater or the NEWER branch raises
        // its speed.
        anim[pageAnim].speed = 0f;
        anim.Play(pageAnim);

        uiPanel.alpha = 0f;
        Refresh(uiPanel.gameObject);

        drawSprite.SendMessage(LSString.StartEffect);

        NGUITools.SetActive(instruLabel.gameObject, false);

        NGUITools.SetActive(redMaskObj, false);
        fireLeft.SendMessage(LSString.StartEffect);
        fireRight.SendMessage(LSString.StartEffect);

        SetEnterLabelActive(true);

        // Moves the page to z -300, in front of the other panels.
        transform.localPosition = new Vector3(0f, 0f, -300f);

        drawComplete = false;

        doorAnim.Play(anim_drawPageDoorOpen);

        NGUITools.SetActive(hero_dock.gameObject, false);
        NGUITools.SetActive(lightBeamObj, false);
        NGUITools.SetActive(dockShielderObj, false);

        // Cost labels stay hidden until a state or draw reply fills them.
        scalerLabel.enabled = false;
        crystalCostLabel.enabled = false;
        heroNameLabel.text = string.Empty;

        // The reply is routed by method name to OnStateResponse.
        Server.instance.Send(new CMGoldCardDrawState(), new EventReceiver(gameObject, "OnStateResponse"));

        // NEWER draw step: the door and mask are skipped, the page shows at once, and the guide
        // girl appears; when her text ends, SetBlackMaskMsg makes the next mask click call
        // MakeNewer, which highlights the draw button.
        if (NEWER.guideStep == NEWER.LEVEL2_DRAWCARD && playerLevel == 2)
        {
            NGUITools.SetActive(blackMask, false);
            NGUITools.SetActive(doorAnim.gameObject, false);
            anim[pageAnim].speed = 100f;
            uiPanel.alpha = 1f;

			guidingInfoText = StringResource.GOODLOCK_AT_DRAWINGCARD;
			gameGUI.guideGirlOffset = -60;
            gameGUI.SetGuideGirlActive(true);
            guidingInfoOverCallBack = SetBlackMaskMsg;

            playForNewer = true;
        }
        else
        {
            NGUITools.SetActive(doorAnim.gameObject, true);
            playForNewer = false;
        }

        return base.ShowPageInfo();
    }

    void OnDoorStartOpenning()
    {
        // Hides the click/enter prompt as soon as the door starts moving.
        SetEnterLabelActive(false);
    }

    void SetEnterLabelActive(bool active)
    {
        NGUITools.SetActive(clickTexObj, active);
        NGUITools.SetActive(enterTexObj, active);
        if (active)
        {
            clickTexObj.SendMessage(LSString.StartEffect);
            enterTexObj.SendMessage(LSString.StartEffect);
        }
    }

    void SetBlackMaskMsg()
    {
        // Routes the next black mask message to MakeNewer.
        blackMaskMsg.functionName = "MakeNewer";
    }

    void MakeNewer()
    {
        NEWER.MakeNewer(drawBtn, 90);
        drawSprite.SendMessage(LSString.StartEffect);

        blackMaskFunc = "nullfunc";
    }

    void OnResponseMessageForNewer(EventReceiver r)
    {
        if (!CheckMessage<SMNewerGuideDrawCard>(r))
            return;

        // The type is checked again because the cast below gives null for any other message.
        if (!(r.message is SMNewerGuideDrawCard))
            return;

        SMNewerGuideDrawCard msg = r.message as SMNewerGuideDrawCard;

        // Re-enables the buttons that OnDrawClick disabled and shows the error text indexed by
        // errCode.
        if (msg.errCode != SMNewerGuideDrawCard.ERR_OK)
        {
            drawBtn.SendMessage(LSString.EnableBtn);
            closeBtn.SendMessage(LSString.EnableBtn);
            FeedBack(StringResource.ERROR_STRING[msg.errCode]);
            return;
        }

        // This reply carries a single item, wrapped so Play2 can read items[0].
        items = new ItemInfo[]{msg.item};

        scalerLabel.enabled = true;
        crystalCostLabel.enabled = true;

        // drawTime is not updated by this reply, so the multiplier shows its current value.
        scalerLabel.text = "X" + drawTime;

        scalerLabelAnim.Play(scalerLabelAnimName);
        crystalCostLabel.text = needGold.ToString();

        // Records the new card's uid for HeroSelectPage and advances to the equip step, which
        // Play2, OnCloseClick and HidePageInfo check.
        HeroSelectPage.newer_newUid = msg.item.GetItem<CardInfo>().uid;

        NEWER.guideStep = NEWER.LEVEL2_EQUIPNEWCARD;

        Play();

        NEWER.RecoverNewer(drawBtn);

        gameGUI.SetBlackMaskTransp(true);

        // Turns the guide arrow by 90 degrees; OnCloseClick resets it to 0.
        gameGUI.guideArrowTrans.localEulerAngles = new Vector3(0, 0, 90);
    }

    void OnPlayIsOver()
    {
        if (playForNewer)
        {
            // In NEWER mode the close button is highlighted and enabled, because Play2 leaves the
            // buttons disabled at the equip step.
            NEWER.MakeNewer(closeBtn, 0, -50);
            gameGUI.SetBlackMaskTransp(true);

            closeBtn.SendMessage(LSString.EnableBtn);
        }
    }


    void OnStateResponse(EventReceiver r)
    {
        if (!CheckMessage<SMGoldCardDrawState>(r))
            return;

        SMGoldCardDrawState msg = r.message as SMGoldCardDrawState;

        if (msg.errCode != SMGoldCardDrawState.ERR_OK)
        {
            Log_QL.Debug("SMGoldCardDrawState.errCode : " + msg.errCode);
            return;
        }

        // Assigning drawTime runs its setter, which updates instruLabel.
        drawTime = msg.drawTime;
        needGold = msg.needGold;

        // Turns the relative remainSeconds into an absolute time for the FixedUpdate countdown.
        resetTime = Time.time + msg.remainSeconds;

        canDraw = msg.canDraw;

        scalerLabel.enabled = true;
        crystalCostLabel.enabled = true;

        // Multipliers of 60 or more are shown as "MAX".
        if (drawTime < 60)
            scalerLabel.text = "X" + drawTime;
        else
            scalerLabel.text = "MAX";

        crystalCostLabel.text = needGold.ToString();

        // The shown gold comes from the player manager, not from this reply.
        int gold = GameManager.instance.playerManager.gold;
        crystalCountLabel.text = gold.ToString();
    }

    void OnCloseClick()
    {
        // At the equip step closing returns to the main page and clears the arrow; otherwise it
        // goes to the mall page through the parent GameGUI.
        if (NEWER.guideStep == NEWER.LEVEL2_EQUIPNEWCARD && playerLevel == 2)
        {
            NEWER.RecoverNewer(closeBtn);
            gameGUI.guideArrowTrans.localEulerAngles = new Vector3(0, 0, 0);
            gameGUI.HideGuideArrow();

            GameGUI.instance.SendMessage("ToMainPage");
        }
        else
        {
            GameGUI gui = NGUITools.FindInParents<GameGUI>(gameObject);
            if (gui)
            {
                gui.SendMessage("ToMallPage");
            }
        }
    }

    void OnDrawClick()
    {
        // The checks run in order: canDraw, bag space, then gold; each one returns before the
        // buttons are disabled.
        if (!canDraw)
        {
            FeedBack(StringResource.MSG_GOLD_DRAW_CANNOT_DRAW_MORE);
            return;
        }

        if (GameManager.instance.heroManager.isFull)
        {
            FeedBack(StringResource.MSG_CARDBAG_IS_FULL);
            return;
        }

        if (GameManager.instance.playerManager.gold < needGold)
        {
            Log_QL.Debug("Gold not enough");
            ShowRechargeDialog();
            return;
        }

        // The buttons stay disabled until an error reply or the end of Play2.
        drawBtn.SendMessage(LSString.DisableBtn);
        closeBtn.SendMessage(LSString.DisableBtn);

        hero_dock.GetComponent<Animation>().Stop();

        Log_QL.Warn(NEWER.guideStep == NEWER.LEVEL2_DRAWCARD);
        // The NEWER draw step sends the special request instead of the regular draw.
        if (NEWER.guideStep == NEWER.LEVEL2_DRAWCARD && playerLevel == 2)
        {

            NEWER.RecoverNewer(drawBtn);

            Server.instance.Send(new CMNewerGuideDrawCard(), new EventReceiver(gameObject, "OnResponseMessageForNewer"));
            return;
        }

        // Regular single draw; the reply is routed by the name held in func_OnResponseMessage.
        Server.instance.Send(new CMGoldCardDraw(){count = 1}, new EventReceiver(gameObject,
            func_OnResponseMessage));
    }

    /// <summary>
    /// Must match the OnResponseMessage method name, or the reply is not handled.
    /// </summary>
    string func_OnResponseMessage = "OnResponseMessage";

    void OnResponseMessage(EventReceiver r)
    {
        if (!CheckMessage<SMGoldCardDraw>(r))
            return;

        if (!(r.message is SMGoldCardDraw))
            return;

        SMGoldCardDraw msg = r.message as SMGoldCardDraw;

        if (msg.errCode != SMGoldCardDraw.ERR_OK)
        {
            drawBtn.SendMessage(LSString.EnableBtn);
            closeBtn.SendMessage(LSString.EnableBtn);
            FeedBack(StringResource.ERROR_STRING[msg.errCode]);
            return;
        }

        // The reply's values replace the local draw state.
        items = msg.items;
        needGold = msg.needGold;

        resetTime = Time.time + msg.remainSeconds;
        canDraw = msg.canDraw;

        scalerLabel.enabled = true;
        crystalCostLabel.enabled = true;

        drawTime = msg.drawTime;

        if (msg.drawTime < 60)
            scalerLabel.text = "X" + msg.drawTime;
        else
            scalerLabel.text = "MAX";

        scalerLabelAnim.Play(scalerLabelAnimName);


        crystalCostLabel.text = msg.needGold.ToString();
        // Gold is read again after the draw so the label reflects the spent cost, then flashed.
        crystalCountLabel.text = GameManager.instance.playerManager.gold.ToString();

        crystalCountLabel.GetComponent<FlashingLabel>().FlashLabel();

        Play();
    }

    void Play()
    {
        StartCoroutine("Play2");
    }

    IEnumerator Play2()
    {
        // Shows the dock, plays cardAppear, adds the crystal effect 20 units lower on z, and plays
        // the appear sound.
        NGUITools.SetActive(hero_dock.gameObject, true);
        hero_dock.GetComponent<Animation>().Play("cardAppear");

        var effectClone = NGUITools.AddChild(hero_dock.transform.parent.gameObject, crystalDropDown);
        Transform cloneTrans = effectClone.GetComponent<Transform>();
        cloneTrans.localPosition += new Vector3(0, 0, -20);
        myAS.loop = false;
        myAS.clip = cardAppearClip;
        myAS.Play();


        ItemInfo itemInfo = items[0];

        // Only card items set the dock data and name, so other item types leave the previous name
        // shown.
        if (itemInfo.itemType == (int)ITEM_TYPE.IT_CARD)
        {
            CardInfo cardInfo = itemInfo.GetItem<CardInfo>();
            CardData cardData = CardTable.GetCardData(cardInfo.cardId);

            hero_dock.cardData = cardData;
            heroNameLabel.text = cardData.name;
        }

        image.SetActive(true);
        TweenScale ts = image.GetComponent<TweenScale>();
        // Restarts the scale tween from its start for each draw.
        ts.ResetToBeginning();
        ts.Play(true);

        drawComplete = true;

        // After 0.8 s the buttons stay disabled at the equip step; otherwise they are re-enabled
        // after a further 0.7 s, 1.5 s in total.
        yield return new WaitForSeconds(0.8f);
        if (NEWER.guideStep == NEWER.LEVEL2_EQUIPNEWCARD && playerLevel == 2)
        {
        }
        else
        {
            yield return new WaitForSeconds(0.7f);
            drawBtn.SendMessage(LSString.EnableBtn);
            closeBtn.SendMessage(LSString.EnableBtn);
        }
    }

    void OpenTheDoor()
    {
    }

    /// <summary>
    /// The setter shows instruLabel only for values from 11 to 59 and picks its text by range, for
    /// example 15 gives 21-15 = 6 draws to "A", 25 gives 6 to "S", and 55 gives 6 to "S+".
    /// </summary>
    int drawTime
    {
        get
        {
            return _drawTime;
        }
        set
        {
            _drawTime = value;

            // Below 11 or at 60 and above the label is hidden and its text is left unchanged.
            if (_drawTime < 11 || _drawTime >= 60)
            {
                NGUITools.SetActive(instruLabel.gameObject, false);
            }
            else
            {
                NGUITools.SetActive(instruLabel.gameObject, true);
                instruLabel.SendMessage(LSString.StartEffect);
            }

            if (_drawTime >= 11 && _drawTime < 20)
                instruLabel.text = string.Format(StringResource.MUST_COME_OVER_QUALITY, 21 - _drawTime, "A");
            else if (_drawTime == 20)
                instruLabel.text = string.Format(StringResource.MUST_COME_OVER_QUALITY_THIS_TIME, "A");
            else if (_drawTime > 20 && _drawTime < 30)
                instruLabel.text = string.Format(StringResource.MUST_COME_AT_QUALITY, 31 - _drawTime, "S");
            else if (_drawTime == 30)
                instruLabel.text = string.Format(StringResource.MUST_COME_AT_QUALITY_THIS_TIME, "S");
            else if (_drawTime >= 30 && _drawTime < 40)
                instruLabel.text = string.Format(StringResource.MUST_COME_OVER_QUALITY, 41 - _drawTime, "S");
            else if (_drawTime == 40)
                instruLabel.text = string.Format(StringResource.MUST_COME_OVER_QUALITY_THIS_TIME, "S");
            else if (_drawTime > 40 && _drawTime < 50)
                instruLabel.text = string.Format(StringResource.MUST_COME_AT_QUALITY, 51 - _drawTime, "S");
            else if (_drawTime == 50)
                instruLabel.text = string.Format(StringResource.MUST_COME_AT_QUALITY_THIS_TIME, "S+");
            else if (_drawTime > 50 && _drawTime < 60)
                instruLabel.text = string.Format(StringResource.MUST_COME_AT_QUALITY, 61 - _drawTime, "S+");
        }
    }
}
