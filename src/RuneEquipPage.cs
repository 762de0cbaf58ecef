/*
 * Each GetData rebuilds the row list from GlobalInfo.heroesInfo, keeping only heroes whose card
 * has a positive runeCount, and ScrollPage then has ShowItemsInfo fill each row. Both the row's
 * head icon and the row itself route clicks to OnHeroClick, which passes the hero on through a
 * static field before switching pages.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The heroes that can wear runes, one RuneEquipItem each with the runes they wear (ToRuneEquipPage, from
/// RunePage); a hero opens HeroEquipPage, where the runes are changed.
/// </summary>
public class RuneEquipPage : ScrollPage
{
    private List<HeroInfo> heroes = new List<HeroInfo>();

    protected override void InitializeVariables()
    {
        base.InitializeVariables();
        itemPrefab = Resources.Load(itemsPath + "runeEquipItem") as GameObject;
        leftFunc = "ToRunePage";
        title = "zhuangbeifuwen";
        showHeroCount = false;
        showRuneCount = false;
    }

    protected override void GetData()
    {
        noOfItemsPerPage = 20;
        noOfItemsPerScreen = 5f;
        // Cleared first so that a refresh does not append the same heroes twice.
        heroes.Clear();
        HeroInfo[] heroesInfo = GlobalInfo.heroesInfo;
        for (int i = 0; i < heroesInfo.Length; i++)
        {
            if (heroesInfo[i].cardData.runeCount > 0)
            {
                heroes.Add(heroesInfo[i]);
            }
        }
        totalItemsCount = heroes.Count;
    }

    protected override void ShowItemsInfo(int itemIndex, int infoIndex)
    {
        RuneEquipItem item = itemObjs[itemIndex].GetComponent<RuneEquipItem>();
        HeroInfo hero = heroes[infoIndex];
        item.heroInfo = hero;
        // Loops over the icons, not the slots, so hero.heroData.runes needs at least as many
        // entries as runeIcons; a uid of 0 marks an empty slot and hides its icon.
        for (int i = 0; i < item.runeIcons.Length; i++)
        {
            int runeUid = hero.heroData.runes[i];
            NGUITools.SetActive(item.runeIcons[i].gameObject, runeUid != 0);
            if (runeUid != 0)
            {
                item.runeIcons[i].rune = GameManager.instance.runeManager.GetRuneData(runeUid).runeTmp;
            }
        }
        item.SetHeadIconClickListener(new MessageReceiver(gameObject, "OnHeroClick"));
        UIButtonMessage msg = itemObjs[itemIndex].AddComponent<UIButtonMessage>();
        msg.target = gameObject;
        msg.functionName = "OnHeroClick";
    }

    private void OnHeroClick(GameObject sender)
    {
        if (itemFuncNotResponsable)
            return;
        // FindInParents accepts a click from either the head icon child or the row itself;
        // hero2Show is set before the switch message is sent.
        HeroEquipPage.hero2Show = NGUITools.FindInParents<RuneEquipItem>(sender).heroInfo;
        gameGUI.SendMessage("ToHeroEquipPage");
    }
}
