/*
 * Lists every hero that is not a little soldier and has not reached its card's maximum quality.
 * When one is clicked, it stores the hero in BreakThroughPage.hero2BreakThrough and then asks
 * GameGUI to open the break-through page.
 */
using UnityEngine;
using System.Collections.Generic;
using Data;
using PersistentData;

public class HeroBreakThroughSelectPage : ScrollPage {
	HeroInfo[] heroesInfo;
	List<HeroInfo> grossItems = new List<HeroInfo>();

	protected override void InitializeVariables()
	{
		base.InitializeVariables();		
		itemPrefab = Resources.Load("PageItems/heroItem") as GameObject;
        leftFunc = "ToStrengthenPage";
        title = "wujiangtupo";
	}

	protected override void GetData()
	{
        noOfItemsPerScreen = 5;
		heroesInfo = GlobalInfo.heroesInfo;
		int heroesLength = heroesInfo.Length;
		grossItems.Clear();
		for(int i = 0; i < heroesLength; i++)
		{
			HeroInfo hero = heroesInfo[i];
            // Heroes whose quality already equals cardData.qualityMax are left out, and so are
            // little soldiers.
            if (GameDataManager.IsLittleSoldier(hero) || hero.quality == heroesInfo[i].cardData.qualityMax)
            {
				continue;
			}
			grossItems.Add(heroesInfo[i]);
		}
		totalItemsCount = grossItems.Count;
		
	}
	
	protected override void ShowItemsInfo(int itemIndex, int infoIndex)
	{
		HeroItem item = itemObjs[itemIndex].GetComponent<HeroItem>();
		item.heroInfo = grossItems[infoIndex];
		
		// Clicks on the item reach OnItemClicked on this page through this UIButtonMessage.
		UIButtonMessage btnMsg = item.gameObject.AddComponent<UIButtonMessage>();
		btnMsg.target = gameObject;
		btnMsg.functionName = "OnItemClicked";
	}
	
	void OnItemClicked(GameObject go)
	{
		if(itemFuncNotResponsable) return;
		HeroItem item = go.GetComponent<HeroItem>();
		BreakThroughPage.hero2BreakThrough = item.heroInfo;
		GameGUI.instance.SendMessage("ToHeroBreakThroughPage");
	}
	
}
