/*
 * Lists the player's runes that can be used as upgrade material and keeps a static list of the
 * ones checked, capped at ten. GetData keeps only runes with bagPostion 0 that are not locked and
 * are not the rune being upgraded (runeUid, set by RuneUpgradePage.OnAddRuneBtn). ShowItemsInfo
 * pre-checks items already in runesSelect. OnItemChecked toggles a rune in or out, and
 * selectComplete copies the list into RuneUpgradePage and switches back to it.
 */
using UnityEngine;
using System.Collections.Generic;
using Data;

public class RuneUpgradeSelectPage : ScrollPage
{
    public static RuneUpgradeSelectPage instanceOfRuneUpgradeSelectPage;
    public static List<RuneData> runesSelect = new List<RuneData>();
    public static int runeUid = 0;
    List<RuneData> grossItems = new List<RuneData>();
    string func_ToRuneUpgradePage = "ToRuneUpgradePage";
    protected override void InitializeVariables()
    {
        base.InitializeVariables();
        itemPrefab = Resources.Load("PageItems/runeUpgradeSelectItem") as GameObject;
        rightFunc = "selectComplete";
        leftFunc = func_ToRuneUpgradePage;
        instanceOfRuneUpgradeSelectPage = this;
        title = "fuwenshengji";
    }

    protected override void GetData()
    {
        rightBtnText = "queding";
        // A runeUid of 0 means no target rune was set, and the list is then left unfilled.
        if (runeUid == 0)
        {
            Log_QL.Warn("runeUid error id=" + runeUid);
            return;
        }
        grossItems.Clear();
        GameGUI.rightBtn.target = this.gameObject;
        noOfItemsPerPage = 20;
        noOfItemsPerScreen = 5;

        for (int i = 0; i < GlobalInfo.runesData.Length; i++)
        {
            if ((GlobalInfo.runesData[i].bagPostion == 0) && (GlobalInfo.runesData[i].uid != runeUid) && (GlobalInfo.runesData[i].isLock != 1))
            {
                grossItems.Add(GlobalInfo.runesData[i]);
            }
        }

        totalItemsCount = grossItems.Count;
        // The confirm button stays hidden until the player toggles an item.
        NGUITools.SetActive(GameGUI.rightBtn.gameObject, false);
        updataRuneSelect();
    }

    protected override void ShowItemsInfo(int itemIndex, int infoIndex)
    {
        RuneUpgradeSelectItem runeUpgradeSelectItem = itemObjs[itemIndex].GetComponent<RuneUpgradeSelectItem>();
        runeUpgradeSelectItem.runeData = grossItems[infoIndex];
        // Items are matched to picks by uid, so a rune already chosen shows as checked when its
        // row is filled.
        for (int i = 0; i < runesSelect.Count; i++)
        {
            if (runesSelect[i].uid == runeUpgradeSelectItem.runeData.uid)
            {
                runeUpgradeSelectItem.check.isChecked = true;
                break;
            }
        }
        // A fresh UIButtonMessage is added each time the item is shown, pointing its clicks at
        // OnItemChecked.
        UIButtonMessage btnMsg = itemObjs[itemIndex].AddComponent<UIButtonMessage>();
        btnMsg.target = this.gameObject;
        btnMsg.functionName = "OnItemChecked";
    }

    private void AddRunesSelect(RuneData tempItem)
    {
        for (int j = 0; j < runesSelect.Count; j++)
        {
            if (runesSelect[j].uid == tempItem.uid)
            {
                return;
            }
        }
        runesSelect.Add(tempItem);
    }

    bool haveSelectSameRune(RuneData runeData)
    {
        for (int a = 0; a < runesSelect.Count; a++)
        {
            if (runesSelect[a].uid == runeData.uid)
            {
                return true;
            }
        }
        return false;
    }

    void updataRuneSelect()
    {
        for (int i = 0; i < itemObjs.Count; i++)
        {
            RuneUpgradeSelectItem item = itemObjs[i].GetComponent<RuneUpgradeSelectItem>();
            // Below ten picks every item stays clickable. At ten, only the picked items stay
            // highlighted and the rest are darkened.
            if (runesSelect.Count < 10)
            {
                item.btnMode = ItemBtnMode.HighLight;
            }
            else
            {
                if (!haveSelectSameRune(item.runeData))
                {
                    item.btnMode = ItemBtnMode.DarkLight;
                }
                else
                {
                    item.btnMode = ItemBtnMode.HighLight;
                }
            }
        }
    }

    void OnItemChecked(GameObject go)
    {
        if (itemFuncNotResponsable) return;

        RuneUpgradeSelectItem runeUpgradeSelectItem = go.GetComponent<RuneUpgradeSelectItem>();
        // isChecked still holds the state from before this click, so true means the player is
        // unchecking. At ten picks a new pick is ignored and the check box is not flipped.
        if (runeUpgradeSelectItem.check.isChecked)
        {
            for (int i = 0; i < runesSelect.Count; i++)
            {
                if (runesSelect[i].uid == runeUpgradeSelectItem.runeData.uid)
                {
                    runesSelect.RemoveAt(i);
                }
            }
        }
        else
        {
            if (runesSelect.Count >= 10)
            {
                return;
            }
            AddRunesSelect(runeUpgradeSelectItem.runeData);
        }
        runeUpgradeSelectItem.check.isChecked = !runeUpgradeSelectItem.check.isChecked;

        // Any toggle shows the confirm button, even when it leaves no picks.
        NGUITools.SetActive(GameGUI.rightBtn.gameObject, true);
        
        updataRuneSelect();
    }

    void selectComplete()
    {
        RuneUpgradePage.selectComplete(runesSelect);
        GameGUI.instance.SendMessage(func_ToRuneUpgradePage);
    }
}
