/*
 * Lists completed bonuses before running ones in a single index range, fills pooled ScrollPage
 * items from it, and wires each item's click back to this page. Only completed items send
 * CMBonusAccept. A successful reply replaces both lists with the server's and redraws the current
 * page. A full card bag shows feedback, and any other error is only logged, so the lists stay as
 * they were. SetBonusList must not get null arrays, since GetData reads their lengths.
 */
using UnityEngine;
using GameNetwork;

/// <summary>
/// The bonus list (prefab Prefabs/UI/bonusPage, opened by OtherGUI.ToBonusPage): the bonuses that can be
/// taken first, then the ones still running. Taking one sends CMBonusAccept; the reply brings the new lists.
/// </summary>
public class BonusPage : ScrollPage
{
    private BonusInfo[] completeBonusList = new BonusInfo[0];
    private BonusInfo[] runningBonusList = new BonusInfo[0];

    protected override void InitializeVariables()
    {
        base.InitializeVariables();
        itemPrefab = Resources.Load(itemsPath + "bonusItem") as GameObject;
        leftFunc = "ToMainPage";
        title = "jiangli";
        showHeroCount = false;
        showRuneCount = false;
    }

    public void SetBonusList(BonusInfo[] completeBonusList, BonusInfo[] runningBonusList)
    {
        this.completeBonusList = completeBonusList;
        this.runningBonusList = runningBonusList;
    }

    protected override void GetData()
    {
        noOfItemsPerPage = 20;
        noOfItemsPerScreen = 5f;
        // For example, 2 completed plus 3 running gives 5 rows in total.
        totalItemsCount = completeBonusList.Length + runningBonusList.Length;
    }

    protected override void ShowItemsInfo(int itemIndex, int infoIndex)
    {
        BonusItem item = itemObjs[itemIndex].GetComponent<BonusItem>();
        // Indexes below the completed count read the completed list; the rest are shifted down by
        // that count. With 2 completed, infoIndex 3 reads runningBonusList[1].
        if (infoIndex < completeBonusList.Length)
        {
            item.bonusInfo = completeBonusList[infoIndex];
            item.complete = true;
        }
        else
        {
            item.bonusInfo = runningBonusList[infoIndex - completeBonusList.Length];
            item.complete = false;
        }
        UIButtonMessage msg = itemObjs[itemIndex].AddComponent<UIButtonMessage>();
        msg.target = gameObject;
        msg.functionName = "OnItemClick";
    }

    private void OnItemClick(GameObject sender)
    {
        if (itemFuncNotResponsable)
            return;
        BonusItem item = sender.GetComponent<BonusItem>();
        // Running bonuses can be tapped but send nothing.
        if (!item.complete)
            return;
        Server.instance.Send(new CMBonusAccept { bonusId = item.bonusInfo.bonusId }, new EventReceiver(gameObject, "OnBonusAccepted"));
    }

    private void OnBonusAccepted(EventReceiver r)
    {
        if (!CheckMessage<SMBonusAccept>(r))
            return;
        SMBonusAccept msg = r.message as SMBonusAccept;
        if (msg.errCode == SMBonusAccept.ERR_CARD_BAG_FULL)
        {
            FeedBack(StringResource.MSG_CARDBAG_IS_FULL);
            return;
        }
        if (msg.errCode != SMBonusAccept.ERR_OK)
        {
            Log_QL.Warn("Bonus accept fail. errCode=" + msg.errCode);
            return;
        }
        // The reply carries both new lists, so no local removal is needed.
        SetBonusList(msg.completeBonusList, msg.runningBonusList);
        RefreshCurrPage();
    }
}
