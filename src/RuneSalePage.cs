/*
 * Lets the player choose runes to sell and sends that choice to the server. GetData lists runes
 * whose bagPostion is 0 and which are not locked, and hides the shared right button. OnItemChecked
 * keeps the uids of checked items in runesSold and shows the button while at least one is chosen.
 * SellSelected sends runesSold. On a zero error code, SellComplete discards the item objects and
 * rebuilds the list from GlobalInfo.runesData. Leaving the page drops the selection.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Data;

public class RuneSalePage : ScrollPage
{
    /// <summary>
    /// Holds the uids of runes checked for sale, stored apart from the items so the selection
    /// survives scrolling.
    /// </summary>
    private List<int> runesSold;
    List<RuneData> grossItems = new List<RuneData>();

    protected override void InitializeVariables()
    {
        base.InitializeVariables();
        itemPrefab = Resources.Load("PageItems/runeSaleItem") as GameObject;
        runesSold = new List<int>();

        rightFunc = "SellSelected";
        leftFunc = "ToRunePackagePage";
        title = "fuwenchushou";
    }

    protected override void GetData()
    {
        rightBtnText = "queding";

        grossItems.Clear();
        // Points the shared right button at this page, then hides it until something is selected.
        GameGUI.rightBtn.target = gameObject;
        ScrollPage.noOfItemsPerPage = 20;
        ScrollPage.noOfItemsPerScreen = 5;
        for (int i = 0; i < GlobalInfo.runesData.Length; i++)
        {
            if (GlobalInfo.runesData[i].bagPostion == 0 && GlobalInfo.runesData[i].isLock != 1)
            {
                grossItems.Add(GlobalInfo.runesData[i]);
            }
        }
        totalItemsCount = grossItems.Count;
        rightBtnText = "queding";
        NGUITools.SetActive(GameGUI.rightBtn.gameObject, false);
    }

    protected override void ShowItemsInfo(int itemIndex, int infoIndex)
    {
        RuneSaleItem runeSaleItem = itemObjs[itemIndex].GetComponent<RuneSaleItem>();
        runeSaleItem.runeData = grossItems[infoIndex];

        // A UIButtonMessage is added each time an item object is filled; it sends OnItemChecked to
        // this page.
        UIButtonMessage btnMsg = itemObjs[itemIndex].AddComponent<UIButtonMessage>();
        btnMsg.target = gameObject;
        btnMsg.functionName = "OnItemChecked";

        // Item objects are refilled with other runes as the list scrolls, so the check state comes
        // from runesSold rather than from the rune the item showed before.
        if (runesSold.Contains(runeSaleItem.runeData.uid))
        {
            runeSaleItem.check.isChecked = true;
        }
        else
        {
            runeSaleItem.check.isChecked = false;
        }
    }

    void OnItemChecked(GameObject go)
    {
        if (itemFuncNotResponsable)
            return;
        RuneSaleItem runeSaleItem = go.GetComponent<RuneSaleItem>();
        // Reads the state before toggling it: a checked item is being unchecked, so its uid leaves
        // the list, while an unchecked one adds its uid.
        if (runeSaleItem.check.isChecked)
        {
            for (int i = 0; i < runesSold.Count; i++)
            { 
                if (runesSold[i] == runeSaleItem.runeData.uid)
                {
                    runesSold.RemoveAt(i);
                }
            }
        }
        else
        {
            runesSold.Add(runeSaleItem.runeData.uid);
        }
        runeSaleItem.check.isChecked = !runeSaleItem.check.isChecked;

        if (runesSold.Count >= 1)
        {
            if (!GameGUI.rightBtn.gameObject.activeSelf)
            {
                NGUITools.SetActive(GameGUI.rightBtn.gameObject, true);
            }
        }
        else
        {
            NGUITools.SetActive(GameGUI.rightBtn.gameObject, false);
        }
    }

    void SellSelected()
    {
        GameNetwork.Server.instance.Send(new GameNetwork.CMRuneSell(runesSold.ToArray()), new EventReceiver(gameObject, "SellComplete"));
    }

    void SellComplete(EventReceiver eventReceiver)
    {
        // A failed check or a non-zero errCode leaves the selection and the list as they were.
        if (!CheckMessage<GameNetwork.SMRuneSell>(eventReceiver) || (eventReceiver.message as GameNetwork.SMRuneSell).errCode != 0)
        {
            return;
        }
        runesSold.Clear();
        grossItems.Clear();
        // Destroys the items so RefreshCurrPage builds them again for the shorter list.
        for (int i = 0; i < itemObjs.Count; i++)
        {
            UnityEngine.Object.Destroy(itemObjs[i].gameObject);
        }
        itemObjs.Clear();
        GetData();
        RefreshCurrPage();
    }

    public override float HidePageInfo()
    {
        runesSold.Clear();
        return base.HidePageInfo();
    }
}
