/*
 * Lists all heroes, with the current team members first and everyone else after them sorted by
 * cardData.sortId. Clicking a head icon opens the single-hero page. instanceOfMyType lets other
 * code reach the page to call LockHero and UnLockHero, which turn the lock icon on or off for
 * items currently shown.
 */
using UnityEngine;
using System.Collections.Generic;
using PersistentData;

public class HeroesPage : ScrollPage {

	public static HeroesPage instanceOfMyType;
	HeroInfo[] heroes;
	List<HeroInfo> grossItems;

	protected override void InitializeVariables()
	{
		instanceOfMyType = this;
		base.InitializeVariables();		
		itemPrefab = Resources.Load("PageItems/heroItem") as GameObject;
        rightFunc = "ToHeroesSalePage";
        leftFunc = "ToMainPage";
        title = "wujiang";
		showHeroCount = true;

		grossItems = new List<HeroInfo>();
	}
	
	protected override void GetData()
	{
		noOfItemsPerPage = 20;
		noOfItemsPerScreen = 5;
		rightBtnText = "chushou";
		totalItemsCount = GlobalInfo.heroesInfo.Length;
		heroes = GlobalInfo.heroesInfo;
		grossItems.Clear();
		
		for (int i = 0; i < heroes.Length; i++) 
		{
			if(GameDataManager.IsTeamHero(heroes[i]))
			{
				continue;
			}
			grossItems.Add(heroes[i]);
		}
		
		// CompareSortId returns the difference of the two sortIds, so a lower sortId comes first.
		// List.Sort is not stable, so heroes with equal sortIds may come in any order.
		grossItems.Sort (CompareSortId);
		
		HeroInfo[] heroesArr = GlobalInfo.myTeamArrNoNull;
		// Inserting at index 0, starting from the last member and working back, keeps the team's
		// own order: a team [a, b] gives a, b, then the sorted rest.
		for(int i = heroesArr.Length - 1; i >= 0 ; i--)
		{
			grossItems.Insert(0, heroesArr[i]);
		}		
	}
	
	int CompareSortId(HeroInfo a, HeroInfo b)
	{
		return a.cardData.sortId - b.cardData.sortId;
	}
	
	protected override void ShowItemsInfo(int itemIndex, int infoIndex)
	{
		HeroItem item = itemObjs[itemIndex].GetComponent<HeroItem>();
		HeroInfo info = grossItems[infoIndex];
		item.heroInfo = info;
		item.SetHeadIconClickListener(new MessageReceiver(gameObject, "OnIconClicked"));
	}

    void OnIconClicked(GameObject go)
    {
		if(itemFuncNotResponsable) return;
		HeadIcon icon = go.GetComponent<HeadIcon>();
		// Opening the single-hero page from this list offers the lock button.
		HeroInfoPage.instance.hero2Show = icon.heroInfo;
		HeroInfoPage.instance.ShowLockBtn = true;
		GameGUI.instance.SendMessage("ToSingleHeroPage");
	}

	public override float  HidePageInfo ()
	{
		return base.HidePageInfo();
	}
	
	public void LockHero(HeroInfo heroInfo)
	{
		// Only the items on the current page are checked, up to ScrollPage.currPageItemsCount, so
		// a hero that is not on screen is left unchanged.
		for (int i = 0; i < ScrollPage.currPageItemsCount; i++) {
			HeroItem item = itemObjs[i].GetComponent<HeroItem>();
			if(item.heroInfo == heroInfo)
			{
				NGUITools.SetActive(item.itemInfo.lockIcon.gameObject, true);
			}
		}
	}

	public void UnLockHero(HeroInfo heroInfo)
	{
		for (int i = 0; i < ScrollPage.currPageItemsCount; i++) {
			HeroItem item = itemObjs[i].GetComponent<HeroItem>();
			if(item.heroInfo == heroInfo)
			{
				NGUITools.SetActive(item.itemInfo.lockIcon.gameObject, false);
			}
		}
	}	
}
