using UnityEngine;
using System.Collections.Generic;
using GameNetwork;

/// <summary>
/// Chooses the rune for one slot of hero2Show (HeroEquipPage): the runes in the bag, one RuneEquipSelectItem
/// each; a rune of a type the hero already wears in another slot cannot be chosen. The choice is sent with
/// CMRuneEquip, and the reply goes back to HeroEquipPage.
/// </summary>
public class RuneEquipSelectPage : ScrollPage
{
    public static HeroInfo hero2Show;
    public static int runeUid;

    private List<Data.RuneData> runes = new List<Data.RuneData>();

    protected override void InitializeVariables()
    {
        base.InitializeVariables();
        itemPrefab = Resources.Load(itemsPath + "runeEquipSelectItem") as GameObject;
        leftFunc = "ToHeroEquipPage";
        title = "zhuangbeifuwen";
        showHeroCount = false;
        showRuneCount = true;
    }

    protected override void GetData()
    {
        noOfItemsPerPage = 20;
        noOfItemsPerScreen = 5f;
        runes.Clear();
        Data.RuneData[] runesData = GlobalInfo.runesData;
        for (int i = 0; i < runesData.Length; i++)
        {
            if (runesData[i].bagPostion == 0)
            {
                runes.Add(runesData[i]);
            }
        }
        totalItemsCount = runes.Count;
    }

    protected override void ShowItemsInfo(int itemIndex, int infoIndex)
    {
        RuneEquipSelectItem item = itemObjs[itemIndex].GetComponent<RuneEquipSelectItem>();
        item.runeData = runes[infoIndex];
        item.haveEquipSameTypeRune = WearsRuneType(item.runeData.runeTmp.type);
        item.itemEnabled = !item.haveEquipSameTypeRune;
        UIButtonMessage msg = itemObjs[itemIndex].AddComponent<UIButtonMessage>();
        msg.target = gameObject;
        msg.functionName = "OnItemClick";
    }

    /// <summary>
    /// Whether the hero wears a rune of this type in a slot other than the one being chosen for.
    /// </summary>
    private bool WearsRuneType(RuneType type)
    {
        int[] heroRunes = hero2Show.heroData.runes;
        for (int i = 0; i < heroRunes.Length; i++)
        {
            if (heroRunes[i] != 0 && heroRunes[i] != runeUid
                && GameManager.instance.runeManager.GetRuneData(heroRunes[i]).runeTmp.type == type)
            {
                return true;
            }
        }
        return false;
    }

    private void OnItemClick(GameObject sender)
    {
        if (itemFuncNotResponsable)
            return;
        RuneEquipSelectItem item = sender.GetComponent<RuneEquipSelectItem>();
        if (!item.itemEnabled)
            return;
        List<int> uids = new List<int>();
        bool placed = false;
        int[] heroRunes = hero2Show.heroData.runes;
        for (int i = 0; i < heroRunes.Length; i++)
        {
            if (!placed && heroRunes[i] == runeUid)
            {
                uids.Add(item.runeData.uid);
                placed = true;
            }
            else if (heroRunes[i] != 0)
            {
                uids.Add(heroRunes[i]);
            }
        }
        Server.instance.Send(new CMRuneEquip(uids.ToArray(), hero2Show.heroId), new EventReceiver(gameObject, "OnRuneEquipped"));
    }

    private void OnRuneEquipped(EventReceiver r)
    {
        if (!CheckMessage<SMRuneEquip>(r))
            return;
        HeroEquipPage.hero2Show = hero2Show;
        gameGUI.SendMessage("ToHeroEquipPage");
    }
}
