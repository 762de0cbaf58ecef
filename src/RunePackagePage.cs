/*
 * Lists the player's runes in a scrolling page, moves runes equipped by the current team to the
 * front, and marks each item that any hero holds. GetData clears the upgrade selection, copies and
 * sorts GlobalInfo.runesData, then fills runesData and the item count that ShowItemsInfo reads by
 * index. InitializeVariables sets the prefab, navigation targets and title. It also subscribes
 * OnRuneLocked, which shows or hides the lock icon on the item whose rune matches a
 * LockRuneMessage.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Data;

public class RunePackagePage : ScrollPage
{
    private RuneData[] runesData;
    private HeroInfo[] heroes;

    protected override void InitializeVariables()
    {
        base.InitializeVariables();
        itemPrefab = Resources.Load("PageItems/runeItem") as GameObject;
        leftFunc = "ToRunePage";
        rightFunc = "ToRuneSalePage";
        title = "fuwenbeibao";

        lsMessageManager.AddListener(typeof(LockRuneMessage), new Listener(OnRuneLocked));
    }

    protected override void GetData()
    {
        RuneUpgradePage.runesSelected.Clear();
        heroes = GlobalInfo.heroesInfo;
        ScrollPage.showRuneCount = true;
        List<RuneData> tempRunes = new List<RuneData>(GlobalInfo.runesData);
        //Sort
        tempRunes.Sort(CompareRuneData);
        HeroInfo[] heroTeam = GlobalInfo.myTeamArrNoNull;
        List<RuneData> runeEquip = new List<RuneData>();
        // Gathers the runes equipped by the team in hero order, then slot order; a uid that
        // appears in two slots is added twice.
        for (int i = 0; i < heroTeam.Length; ++i)
        {
            int[] heroRunes = heroTeam[i].heroData.runes;
            for (int j = 0; j < heroRunes.Length; ++j)
            {
                for (int k = 0; k < tempRunes.Count; k++)
                {
                    if (tempRunes[k].uid == heroRunes[j])
                    {
                        runeEquip.Add(tempRunes[k]);
                    }
                }
            }
        }
        // Pulls those runes out and reinserts them at index 0 from last to first, which keeps
        // their gathered order: for [A, B], B goes to 0, then A goes to 0, leaving A, B ahead of
        // the rest.
        for (int l = 0; l < runeEquip.Count; l++)
        {
            tempRunes.Remove(runeEquip[l]);
        }
        for (int m = runeEquip.Count - 1; m >= 0; m--)
        {
            tempRunes.Insert(0, runeEquip[m]);
        }

        ScrollPage.noOfItemsPerPage = 20;
        ScrollPage.noOfItemsPerScreen = 5;
        runesData = tempRunes.ToArray();
        totalItemsCount = runesData.Length;
        rightBtnText = "chushou";
    }

    /// <summary>
    /// Orders by runeId descending, then by uid ascending: runeId 5 against 3 returns 3 - 5 = -2,
    /// so the 5 comes first.
    /// </summary>
    int CompareRuneData(RuneData x, RuneData y)
    {
        if (x.runeId == y.runeId)
        {
            return x.uid - y.uid;
        }
        else
        {
            return y.runeId - x.runeId;
        }
    }

    protected override void ShowItemsInfo(int itemIndex, int infoIndex)
    {
        GameObject itemObj = itemObjs[itemIndex];
        if (itemObj != null)
        {
            RuneItem itemInfo = itemObj.GetComponent<RuneItem>();
            RuneData temp = runesData[infoIndex];
            itemInfo.runeData = temp; 
            // The equipped marker checks every hero in heroes, not only the team, and does not
            // look at equipRune.
            NGUITools.SetActive(itemInfo.alreadyEquipLabel.gameObject, EquipRune(temp.uid));
        }
    }


    private bool EquipRune(int uid)
    {
        for (int i = 0; i < heroes.Length; ++i)
        {
            int[] heroRunes = heroes[i].heroData.runes;
            for (int j = 0; j < heroRunes.Length; ++j)
            {
                if (heroRunes[j] == uid)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Walks every created item object; lockUnlock 0 shows the icon, 1 hides it, and any other
    /// value changes nothing.
    /// </summary>
    private void OnRuneLocked(lsGameMessage msg)
    {
        LockRuneMessage lockMsg = msg as LockRuneMessage;
        RuneItem itemInfo;
        int k = 0;
        while (k < itemObjs.Count)
        {
            itemInfo = itemObjs[k].GetComponent<RuneItem>();
            if (itemInfo.runeData.uid == lockMsg.uId)
            {
                if (lockMsg.lockUnlock == 0)
                {
                    NGUITools.SetActive(itemInfo.itemInfo.lockIcon.gameObject, true);
                }
                else if (lockMsg.lockUnlock == 1)
                {
                    NGUITools.SetActive(itemInfo.itemInfo.lockIcon.gameObject, false);
                }
            }
            k++;
        }
    }
}
