/*
 * Lists card fragments that can be combined into heroes, filtered by card quality, and runs the
 * combine request. InitializeVariables finds the child widgets by name. GetData builds grossItems
 * for the current filter and seeds the resource counter. ShowItemsInfo fills each pooled row from
 * grossItems and marks whether that row can combine. A click on a combinable row prices the
 * combine and opens a confirm dialog. SendCombineMsg checks money and sends the request, and
 * CombineOver applies the reply to player data, the counter and every row.
 */
using UnityEngine;
using System.Collections.Generic;
using Data;
using DAO;

public class FragCombinePage : ScrollPage
{
    /// <summary>
    /// Selects what GetData lists: AB keeps R and SR fragments and S keeps SSR fragments. It also
    /// picks whether souls (AB) or spirit stones (S) count toward combining and fill the counter.
    /// </summary>
    public enum Filter
    {
        AB,
        S
    }

    private UILabel noOfSoulsLabel;
    private UILabel soulsNameLabel;
    private GameObject switchBtn;
    private UILabel switchBtnLabel;
    private UILabel useOrbsLabel;
    /// <summary>
    /// Backing field of filter. It is public, so its starting value can be set from outside this
    /// class. InitializeVariables reads it directly once the labels exist.
    /// </summary>
    public Filter filter2 = Filter.AB;
    private UILabel nameLabel;

    /// <summary>
    /// Holds the fragments that pass the current filter, in the order GetFragments returned them.
    /// ShowItemsInfo indexes it by infoIndex, and GetData clears and refills it.
    /// </summary>
    private List<CardFragmentInfo> grossItems = new List<CardFragmentInfo>();

    /// <summary>
    /// Holds souls under AB and spirit stones under S. GetData writes it directly rather than
    /// through the setter, so loading the page does not flash the label.
    /// </summary>
    private int _soulsCount = 0;
    /// <summary>
    /// Row chosen in OnItemClicked. SendCombineMsg reads its fragment id and CombineOver updates
    /// its fragment count, so it must stay set until the reply arrives.
    /// </summary>
    private FragCombineItem selectedItem = null;

    /// <summary>
    /// Money cost of the pending combine, priced in OnItemClicked and compared with the player's
    /// money in SendCombineMsg.
    /// </summary>
    private int moneyNeed = 0;

    UIToggle check;

    HeadIcon headIcon;
    GameObject getCardDialog;

    /// <summary>
    /// Setting the filter also rewrites the switch button, priority and count-name labels. The
    /// setter therefore needs InitializeVariables to have found those labels first.
    /// </summary>
    Filter filter
    {
        get
        {
            return filter2;
        }
        set
        {
            filter2 = value;
            switch (filter2)
            {
                case Filter.AB:
                    switchBtnLabel.text = "橙卡";
                    useOrbsLabel.text = "魂魄優先";
                    soulsNameLabel.text = "魂魄数量:";
                    break;

                case Filter.S:
                    switchBtnLabel.text = "紫卡";
                    useOrbsLabel.text = "精魄優先";
                    soulsNameLabel.text = "精魄数量:";
                    break;
            }
        }
    }

    /// <summary>
    /// The setter flashes noOfSoulsLabel only when the value differs from the cached one, then
    /// always stores and shows it. For example, 40 to 45 flashes, while 45 to 45 only refreshes the
    /// text.
    /// </summary>
    int soulsCount
    {
        set
        {
            if (_soulsCount != value)
            {
                gameGUI.FlashLabel(noOfSoulsLabel);
            }

            _soulsCount = value;
            noOfSoulsLabel.text = value.ToString();
        }

        get
        {
            return _soulsCount;
        }
    }

    protected override void InitializeVariables()
    {
        base.InitializeVariables();

        itemPrefab = Resources.Load("PageItems/fragCombineItem") as GameObject;

        leftFunc = "ToMainPage";
        rightFunc = "ToFragDecomposePage";

        title = "suipian";

        // Walks every child Transform and keeps components whose object names match exactly.
        // GetComponentsInChildren without arguments skips inactive objects, so getCardDialog must
        // start active to be found; it is hidden as soon as it is found. A name missing from the
        // hierarchy leaves its field null, and the label switch below then throws.
        Transform[] list = this.gameObject.GetComponentsInChildren<Transform>();
        for (int i = 0; i < list.Length; i++)
        {
            if ("useOrbsLabel" == list[i].name) useOrbsLabel = list[i].GetComponent<UILabel>();
            if ("switchBtnLabel" == list[i].name) switchBtnLabel = list[i].GetComponent<UILabel>();
            if ("switchBtn" == list[i].name) switchBtn = list[i].gameObject;
            if ("noOfSoulsLabel" == list[i].name) noOfSoulsLabel = list[i].GetComponent<UILabel>();
            if ("nameLabel" == list[i].name) nameLabel = list[i].GetComponent<UILabel>();
            if ("soulsNameLabel" == list[i].name) soulsNameLabel = list[i].GetComponent<UILabel>();

            if ("Checkbox" == list[i].name)
            {
                check = list[i].GetComponent<UIToggle>();
                // The checkbox starts unchecked each time the page initializes, and its state is
                // sent with every combine request.
                check.isChecked = false;
            }
            if ("getCardDialog" == list[i].name)
            {
                getCardDialog = list[i].gameObject;
                NGUITools.SetActive(getCardDialog, false);
            }
            if ("headIcon" == list[i].name)
            {
                headIcon = list[i].GetComponent<HeadIcon>();
            }
        }

        // Applies the same label texts as the filter setter, reading filter2 now that the labels
        // have been found.
        switch (filter2)
        {
            case Filter.AB:
                switchBtnLabel.text = "橙卡";
                useOrbsLabel.text = "魂魄優先";
                soulsNameLabel.text = "魂魄数量:";
                break;

            case Filter.S:
                switchBtnLabel.text = "紫卡";
                useOrbsLabel.text = "精魄優先";
                soulsNameLabel.text = "精魄数量:";
                break;
        }
    }

    /// <summary>
    /// Rebuilds the list for the current filter: paging settings, the rows in grossItems, the
    /// switch button state and the resource counter.
    /// </summary>
    protected override void GetData()
    {
        rightBtnText = "fenjie";
        noOfItemsPerPage = 20;
        noOfItemsPerScreen = 5f;

        CardFragmentInfo[] cardFragments = GameManager.instance.cardFragmentManager.GetFragments();
        var heroes = GlobalInfo.heroesInfo;
        for (int i = 0, end = heroes.Length; i < end; i++)
        {
            HeroInfo hero = heroes[i];

            if (PersistentData.GameDataManager.IsLocked(hero) || PersistentData.GameDataManager.IsEquipedRune(hero)
                || PersistentData.GameDataManager.IsMainCharactor(hero)
                || PersistentData.GameDataManager.IsTeamHero(hero))
            {
                continue;
            }
        }

        GameGUI.rightBtn.SendMessage(LSString.EnableBtn);

        // Cleared before refilling, because GetData runs each time the page loads.
        grossItems.Clear();

        // HidePageInfo sets this back to 144 when the page leaves.
        firstItemOffset = 82;

        int len = cardFragments.Length;
        bool cSR = false;
        // Under AB, R and SR fragments are listed, and cSR records whether any SSR fragment
        // exists; the switch to S is enabled only then. Example: qualities R, SSR, SR give two
        // rows and an enabled switch, while a single R gives one row and a disabled switch.
        if (filter == Filter.AB)
        {
            for (int i = 0; i < len; i++)
            {
                if (cardFragments[i].cardData.quality == (int)CardData.QUALITY.SR
                    || cardFragments[i].cardData.quality == (int)CardData.QUALITY.R)
                {
                    grossItems.Add(cardFragments[i]);
                }

                if (cardFragments[i].cardData.quality == (int)CardData.QUALITY.SSR)
                {
                    cSR = true;
                }
            }

            if (!cSR)
            {
                switchBtn.SendMessage(LSString.DisableBtn);
            }
            else
            {
                switchBtn.SendMessage(LSString.EnableBtn);
            }
        }
        else if (filter == Filter.S)
        {
            // Under S the switch is always enabled, so the AB list stays reachable.
            switchBtn.SendMessage(LSString.EnableBtn);

            for (int i = 0; i < len; i++)
            {
                if (cardFragments[i].cardData.quality == (int)CardData.QUALITY.SSR)
                {
                    grossItems.Add(cardFragments[i]);
                }
            }
        }

        // totalItemsCount drives paging, so it must match grossItems.
        totalItemsCount = grossItems.Count;

        // Seeds the counter for the filter's resource without going through the setter, so loading
        // causes no flash.
        if (filter == Filter.AB)
        {
            _soulsCount = GameManager.instance.playerManager.playerData.soulsCount;
            noOfSoulsLabel.text = _soulsCount.ToString();
        }
        else
        {
            _soulsCount = GameManager.instance.playerManager.playerData.spiritStoneCount;
            noOfSoulsLabel.text = GameManager.instance.playerManager.playerData.spiritStoneCount.ToString();
        }
    }

    /// <summary>
    /// itemIndex picks the pooled row in itemObjs and infoIndex picks the entry in grossItems. A
    /// row without FragCombineItem is logged and left unfilled.
    /// </summary>
    protected override void ShowItemsInfo(int itemIndex, int infoIndex)
    {
        var item = itemObjs[itemIndex].GetComponent<FragCombineItem>();
        if (item == null)
        {
            Log_QL.Error("kwalker null reference");
            return;
        }
        CardData data = grossItems[infoIndex].cardData;
        CardFragmentData itemData = grossItems[infoIndex].cardFragmentData;
        item.headIcon.cardData = data;
        item.nameLabel.text = data.name;
        item.cardFragmentId = itemData.cardFragmentId;
        item.countRequired = itemData.fragmentCount;
        item.sumCount = grossItems[infoIndex].cardFragmentCount;
        item.headIcon.isFrag = true;

        item.jobSprite.spriteName = HeroHeadItem.Job2Sprite(data.job);

        // Routes the row's click to OnItemClicked on this page.
        UIButtonMessage bm = item.gameObject.AddComponent<UIButtonMessage>();
        bm.target = this.gameObject;
        bm.functionName = "OnItemClicked";

        // A row can combine when owned fragments plus the filter's resource pool reach the
        // required count. With 7 fragments, 50 souls and 60 required, the sum is 57 and the result
        // is false; with 53 souls the sum is 60 and the result is true. UpdateItemState applies
        // the same rule and must stay in step with it.
        if (filter == Filter.AB)
        {
            if (item.sumCount + GameManager.instance.playerManager.playerData.soulsCount >= item.countRequired)
            {
                item.canCombine = true;
            }
            else
            {
                item.canCombine = false;
            }
        }
        else
        {
            if (item.sumCount + GameManager.instance.playerManager.playerData.spiritStoneCount >= item.countRequired)
            {
                item.canCombine = true;
            }
            else
            {
                item.canCombine = false;
            }
        }
    }

    /// <summary>
    /// Ignores clicks while itemFuncNotResponsable is set, and ignores rows that cannot combine.
    /// Otherwise it remembers the row, prices the combine and asks for confirmation.
    /// </summary>
    private void OnItemClicked(GameObject go)
    {
        if (itemFuncNotResponsable == true)
        {
            return;
        }

        FragCombineItem item = go.GetComponent<FragCombineItem>();
        if (item.canCombine)
        {
            selectedItem = item;

            int quality = selectedItem.headIcon.cardData.quality;
            // Cost by card quality: R 120000, SR 250000, SSR 500000, UR 1200000.
            if (quality == (int)CardData.QUALITY.R)
                moneyNeed = 120000;
            else if (quality == (int)CardData.QUALITY.SR)
                moneyNeed = 250000;
            else if (quality == (int)CardData.QUALITY.SSR)
                moneyNeed = 500000;
            else if (quality == (int)CardData.QUALITY.UR)
                moneyNeed = 1200000;

            ModelDialog(string.Format(StringResource.COMPOSE_NEED_MONEY_CONTINUE, moneyNeed));
            // okFunc names SendCombineMsg as the handler for the dialog's confirmation.
            okFunc = "SendCombineMsg";
        }
    }

    /// <summary>
    /// Closes the dialog, then sends the request only if money covers moneyNeed. For example,
    /// 200000 money against an SR cost of 250000 opens the recharge dialog pointing to ToMallPage
    /// and sends nothing.
    /// </summary>
    void SendCombineMsg()
    {
        HideModelDialog();

        if (moneyNeed > GameManager.instance.playerManager.playerData.money)
        {
            LSShowRechargeDialog(StringResource.MSG_MALL_MONEY_NOT_ENOUGH, "ToMallPage");
            return;
        }

        // Sends the checkbox state along with the fragment id. The reply reaches CombineOver on
        // this GameObject by method name.
        GameNetwork.Server.instance.Send(new GameNetwork.CMCardFragmentCombine(selectedItem.cardFragmentId, check.isChecked), new EventReceiver(this.gameObject, "CombineOver"));
    }

    /// <summary>
    /// Applies a successful combine reply. A failed check or a nonzero errCode returns before any
    /// local state changes.
    /// </summary>
    void CombineOver(EventReceiver eventReceiver)
    {
        if (!CheckMessage<GameNetwork.SMCardFragmentCombine>(eventReceiver))
            return;

        GameNetwork.SMCardFragmentCombine message = eventReceiver.message as GameNetwork.SMCardFragmentCombine;
        if (message.errCode != 0)
        {
            Log_QL.Warn("Unhandled ret code：" + message.errCode);
            return;
        }

        // add hero
        PersistentData.HeroData heroData = new PersistentData.HeroData();
        heroData.heroId = message.cardInfo.uid;
        heroData.exp = message.cardInfo.exp;
        heroData.heroDataId = message.cardInfo.cardId;

        GameManager.instance.heroManager.AddHeroes(new PersistentData.HeroData[] { heroData });

        // show get
        CardFragmentData fragData = CardFragmentListTable.GetCardData(message.fragmentId);
        // The card shown in the dialog is found through the fragment table from the reply's
        // fragmentId, not from selectedItem.
        CardData data = CardTable.GetCardData(fragData.cardId);
        ShowGetCardDialog(data);

        // update souls
        GameManager.instance.playerManager.playerData.soulsCount = message.soulStoneCount;
        // Both counts are written from the reply. This must happen before UpdateItemState, which
        // reads playerData.
        GameManager.instance.playerManager.playerData.spiritStoneCount = message.spiritStoneCount;

        // The setter shows the count for the current filter and flashes the label if the value
        // changed.
        if (filter == Filter.AB)
        {
            soulsCount = message.soulStoneCount;
        }
        else
        {
            soulsCount = message.spiritStoneCount;
        }

        if (filter == Filter.AB)
        {
            selectedItem.sumCount = message.fragmentCount;
        }
        else
        {
            selectedItem.sumCount = message.fragmentCount;
        }
        // Recomputes canCombine on every pooled row, since the shared resource pool changed for
        // all of them, not only the combined one.
        UpdateItemState();
    }

    /// <summary>
    /// Restores the offset that GetData set to 82. If the right button is showing, it is re-enabled
    /// at 90% of the hide duration returned by the base; a 0.5 second hide re-enables it after 0.45
    /// seconds.
    /// </summary>
    public override float HidePageInfo()
    {
        firstItemOffset = 144;
        float ret = base.HidePageInfo();
        if (GameGUI.rightBtn.gameObject.activeSelf)
        {
            Invoke("EnableRightBtn", ret * 0.9f);
        }
        return ret;
    }

    void EnableRightBtn()
    {
        GameGUI.rightBtn.SendMessage("EnableBtn");
    }

    /// <summary>
    /// Asks GameGUI, by message name, for the page of the other filter.
    /// </summary>
    void OnSwitchBtn()
    {
        if (filter == Filter.AB)
        {
            gameGUI.SendMessage("ToFragCombinePageS");
        }
        else if (filter == Filter.S)
        {
            gameGUI.SendMessage("ToFragCombinePage");
        }
    }

    void OnCheckClicked(GameObject go)
    {
    }

    /// <summary>
    /// Walks all pooled rows and compares each row's stored sumCount and countRequired against the
    /// current playerData.
    /// </summary>
    void UpdateItemState()
    {
        for (int i = 0; i < itemObjs.Count; i++)
        {
            var item = itemObjs[i].GetComponent<FragCombineItem>();
            if (filter == Filter.AB)
            {
                if (item.sumCount + GameManager.instance.playerManager.playerData.soulsCount >= item.countRequired)
                {
                    item.canCombine = true;
                }
                else
                {
                    item.canCombine = false;
                }
            }
            else
            {
                if (item.sumCount + GameManager.instance.playerManager.playerData.spiritStoneCount >= item.countRequired)
                {
                    item.canCombine = true;
                }
                else
                {
                    item.canCombine = false;
                }
            }
        }
    }

    /// <summary>
    /// Fills the dialog found in InitializeVariables with the new card and shows it;
    /// HideGetCardDialog hides it again.
    /// </summary>
    void ShowGetCardDialog(CardData data)
    {
        nameLabel.text = data.name;
        headIcon.cardData = data;
        headIcon.isFrag = true;
        NGUITools.SetActive(getCardDialog, true);
    }

    void HideGetCardDialog()
    {
        NGUITools.SetActive(getCardDialog, false);
    }
}
