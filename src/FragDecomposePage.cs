/*
 * Lists the player's heroes that can be broken down into souls or spirit stones, and runs the
 * decompose request. GetData gathers eligible heroes into grossInfoes and seeds both resource
 * counters, and ShowItemsInfo fills pooled rows from that list. A row click checks the resource
 * cap and opens a confirm dialog, and SendDecomposeMsg sends the hero's id. DecomposeOver stores
 * the returned counts, updates the counter for the hero's quality, removes the hero and requests
 * this page again. HidePageInfo empties grossInfoes, which GetData only appends to.
 */
using UnityEngine;
using System.Collections.Generic;
using Data;
using DAO;

public class FragDecomposePage : ScrollPage
{
    public UILabel soulsLabel;
    public UILabel spiritLabel;

    /// <summary>
    /// Row confirmed in the dialog. SendDecomposeMsg and DecomposeOver both read it, so it must
    /// stay set until the reply arrives.
    /// </summary>
    private FragDecomposeItem clickedItem = null;

    private List<HeroInfo> grossInfoes = new List<HeroInfo>();

    /// <summary>
    /// Cached counts, used only to tell whether a setter call changes the value and should flash
    /// its label.
    /// </summary>
    private int _soulsCount = 0;
    private int _spiritCount = 0;

    protected override void InitializeVariables()
    {
        base.InitializeVariables();

        itemPrefab = Resources.Load("PageItems/fragDecomposeItem") as GameObject;

        leftFunc = "ToMainPage";
        rightFunc = "ToFragCombinePage";

        title = "suipian";
    }

    protected override void GetData()
    {
        rightBtnText = "hecheng";
        noOfItemsPerPage = 20;
        noOfItemsPerScreen = 5f;
        firstItemOffset = 110;

        var heroes = GlobalInfo.heroesInfo;
        for (int i = 0, end = heroes.Length; i < end; i++)
        {
            HeroInfo hero = heroes[i];

            // Skips locked, rune-equipped, main-character and team heroes. Of the rest, only R,
            // SR, SSR and UR heroes without the CANT_DISPOSE flag are listed.
            if (PersistentData.GameDataManager.IsLocked(hero) || PersistentData.GameDataManager.IsEquipedRune(hero)
                || PersistentData.GameDataManager.IsMainCharactor(hero)
                || PersistentData.GameDataManager.IsTeamHero(hero))
            {
                continue;
            }

            if (hero.quality == (int)CardData.QUALITY.R || hero.quality == (int)CardData.QUALITY.SR
                || hero.quality == (int)CardData.QUALITY.SSR || hero.quality == (int)CardData.QUALITY.UR)
            {
                if (hero.cardData.CheckSpecial(CardData.SPECIAL.CANT_DISPOSE)) continue;
                // Appends without clearing. The list is emptied only in HidePageInfo, so each
                // GetData call has to follow a hide or rows repeat.
                grossInfoes.Add(hero);
            }
        }

        totalItemsCount = grossInfoes.Count;

        // Labels and caches are set directly rather than through the setters, so loading does not
        // flash.
        soulsLabel.text = GameManager.instance.playerManager.playerData.soulsCount.ToString();
        _soulsCount = GameManager.instance.playerManager.playerData.soulsCount;
        spiritLabel.text = GameManager.instance.playerManager.playerData.spiritStoneCount.ToString();
        _spiritCount = GameManager.instance.playerManager.playerData.spiritStoneCount;
    }

    protected override void ShowItemsInfo(int itemIndex, int infoIndex)
    {
        var item = itemObjs[itemIndex].GetComponent<FragDecomposeItem>();
        item.headIcon.heroInfo = grossInfoes[infoIndex];
        item.itemInfo.nameLabel.text = grossInfoes[infoIndex].name;

        item.jobSprite.spriteName = HeroHeadItem.Job2Sprite(grossInfoes[infoIndex].cardData.job);

        // Reuses an existing UIButtonMessage on a recycled row instead of adding another, then
        // points it at OnItemClicked.
        UIButtonMessage bm = itemObjs[itemIndex].GetComponent<UIButtonMessage>();
        if (bm == null)
        {
            bm = itemObjs[itemIndex].AddComponent<UIButtonMessage>();
        }
        bm.target = this.gameObject;
        bm.functionName = "OnItemClicked";
    }

    /// <summary>
    /// The dialog quotes 10 souls for R, 30 souls for SR, 1 spirit stone for SSR and 3 for UR. A
    /// count already at 999 or more blocks that kind: with 999 souls an R hero shows the cap
    /// message and no dialog, while 998 spirit stones still allow SSR. GetData lists only these
    /// four qualities, so msg is always set.
    /// </summary>
    void OnItemClicked(GameObject go)
    {
        if (itemFuncNotResponsable == true)
        {
            return;
        }

        clickedItem = go.GetComponent<FragDecomposeItem>();
        string msg = string.Empty;
        if (clickedItem.headIcon.heroInfo.quality == (int)CardData.QUALITY.R)
        {
            if (GameManager.instance.playerManager.playerData.soulsCount >= 999)
            {
                FeedBack(StringResource.ORBSMAX_CANNOT_DECOMPOSE);
                return;
            }
            msg = string.Format(StringResource.MSG_GET_SOULS_DECOMPOSE, 10);
        }
        else if (clickedItem.headIcon.heroInfo.quality == (int)CardData.QUALITY.SR)
        {
            if (GameManager.instance.playerManager.playerData.soulsCount >= 999)
            {
                FeedBack(StringResource.ORBSMAX_CANNOT_DECOMPOSE);
                return;
            }
            msg = string.Format(StringResource.MSG_GET_SOULS_DECOMPOSE, 30);
        }
        else if (clickedItem.headIcon.heroInfo.quality == (int)CardData.QUALITY.SSR)
        {
            if (GameManager.instance.playerManager.playerData.spiritStoneCount >= 999)
            {
                FeedBack(StringResource.SPIRITISMAX_CANNOT_DECOMPOSE);
                return;
            }
            msg = string.Format(StringResource.MSG_GET_SPIRIT_DECOMPOSE, 1);
        }
        else if (clickedItem.headIcon.heroInfo.quality == (int)CardData.QUALITY.UR)
        {
            if (GameManager.instance.playerManager.playerData.spiritStoneCount >= 999)
            {
                FeedBack(StringResource.SPIRITISMAX_CANNOT_DECOMPOSE);
                return;
            }
            msg = string.Format(StringResource.MSG_GET_SPIRIT_DECOMPOSE, 3);
        }

        ModelDialog(msg);
        okFunc = "SendDecomposeMsg";
    }

    /// <summary>
    /// The request is sent before the dialog is hidden, and the reply reaches DecomposeOver by
    /// method name.
    /// </summary>
    void SendDecomposeMsg()
    {
        int hid = clickedItem.headIcon.heroInfo.heroId;
        GameNetwork.Server.instance.Send(new GameNetwork.CMCardDecompose() { cardUid = hid }, new EventReceiver(this.gameObject, "DecomposeOver"));
        HideModelDialog();
    }

    /// <summary>
    /// Stops on a failed check or a nonzero errCode. Otherwise playerData takes both counts from
    /// the reply before the setters read them.
    /// </summary>
    void DecomposeOver(EventReceiver eventReceiver)
    {
        if (!CheckMessage<GameNetwork.SMCardDecompose>(eventReceiver))
            return;

        GameNetwork.SMCardDecompose message = eventReceiver.message as GameNetwork.SMCardDecompose;

        if (message.errCode != 0)
        {
            Log_QL.Error("unhandled exception ret");
            return;
        }

        GameManager.instance.playerManager.playerData.soulsCount = message.soulStoneCount;
        GameManager.instance.playerManager.playerData.spiritStoneCount = message.spiritStoneCount;

        // R and SR heroes change the souls counter, and SSR and UR heroes change the spirit
        // counter; only that one label can flash.
        int quality = clickedItem.headIcon.cardData.quality;
        if (quality == (int)CardData.QUALITY.R || quality == (int)CardData.QUALITY.SR)
        {
            soulsCount = GameManager.instance.playerManager.playerData.soulsCount;
        }
        else
        {
            spiritCount = GameManager.instance.playerManager.playerData.spiritStoneCount;
        }

        // Removes the hero by the uid the server returned.
        GameManager.instance.heroManager.RemoveHeroes(new int[] { message.cardUid });

        GameGUI.instance.SendMessage("ToFragDecomposePage");
    }

    /// <summary>
    /// Both setters display the playerData value rather than their argument, and flash only on
    /// change. DecomposeOver passes that same playerData value, so the two agree.
    /// </summary>
    int soulsCount
    {
        set
        {
            if (_soulsCount != value)
            {
                soulsLabel.text = GameManager.instance.playerManager.playerData.soulsCount.ToString();

                gameGUI.FlashLabel(soulsLabel);
            }

            _soulsCount = value;
        }
    }
    int spiritCount
    {
        set
        {
            if (_spiritCount != value)
            {
                spiritLabel.text = GameManager.instance.playerManager.playerData.spiritStoneCount.ToString();

                gameGUI.FlashLabel(spiritLabel);
            }

            _spiritCount = value;
        }
    }

    /// <summary>
    /// Empties grossInfoes for the next GetData and restores the offset that GetData set to 110.
    /// </summary>
    public override float HidePageInfo()
    {
        grossInfoes.Clear();

        firstItemOffset = 144;

        return base.HidePageInfo();
    }
}
