/*
 * Lists the heroes that can be sold, lets the player tick several, and sends their ids to the
 * server in one CMCardSell, then rebuilds the list after the reply. heroesSold holds the ids for
 * the request, while heroes2BeSold holds the matching HeroInfo objects used for check marks and
 * warnings; OnItemClicked updates both. If a ticked hero is strengthened or has quality above 3,
 * CheckSale shows a warning and points okFunc at SellSelectedHeroes; otherwise it sells at once.
 */
using UnityEngine;
using System.Collections.Generic;
using Data;
using PersistentData;
using GameNetwork;

public class HeroesSalePage : ScrollPage {
		
	List<int> heroesSold;
	List<HeroInfo> heroes2BeSold = new List<HeroInfo>();
	List<HeroInfo> grossItems = new List<HeroInfo>();

	protected override void InitializeVariables()
	{
		base.InitializeVariables();
		itemPrefab = Resources.Load("PageItems/heroSaleItem") as GameObject;
		heroesSold = new List<int>();

        rightFunc = "CheckSale";
        leftFunc = "ToHeroesPage";
        title = "wujiang";
	}	
	
	public override float ShowPageInfo ()
	{
		// The right button starts hidden and only appears once something has been ticked.
		NGUITools.SetActive(GameGUI.rightBtn.gameObject, false);
		rightBtnText = "queding";
		return base.ShowPageInfo();
	}
	protected override void GetData()
	{
		grossItems.Clear();
		GameGUI.rightBtn.target = gameObject;
		
		noOfItemsPerPage = 20;
		noOfItemsPerScreen = 5;
		
		HeroInfo[] heroesInfo = GlobalInfo.heroesInfo;
		int heroesLength = heroesInfo.Length;
		HeroInfo hero;
		
		HeroInfo[] arrTeam = GlobalInfo.myTeamArr;
		
		List<HeroInfo> arrToAdd = new List<HeroInfo>();
		
		for (int i = 0; i < heroesLength; i++) {
			hero = heroesInfo[i];
			// Heroes marked for sale that are not locked skip the other filters and are gathered
			// to be listed first. The rest must be unlocked, carry no runes, not be the main
			// character and not be in the team.
			if (GameDataManager.IsCardForSale(hero) 
				&& !GameDataManager.IsLocked(hero))
			{
				arrToAdd.Add(hero);
				continue;
			}
			
			if (GameDataManager.IsLocked(hero)
				|| GameDataManager.IsEquipedRune(hero)
				|| GameDataManager.IsMainCharactor(hero)
				|| GameDataManager.IsTeamHero(hero))
			{
				continue;
			}
			grossItems.Add(heroesInfo[i]);
		}
		
		// Inserting at 0 from the end keeps the original order, so for-sale heroes x and y appear
		// as x, y at the head of the list.
		for(int i = arrToAdd.Count - 1 ; i >= 0; i --)
		{
			grossItems.Insert(0, arrToAdd[i]);
		}
		
		//删除掉任何的武将队长，只有在页面上删除
		for(int i = 0; i < arrTeam.Length; i ++)
		{
			if(grossItems.Contains(arrTeam[i]))
			{
				grossItems.Remove(arrTeam[i]);
			}
		}
		totalItemsCount = grossItems.Count;
		GameGUI.rightBtn.target = gameObject;
	}
	
	protected override void ShowItemsInfo(int itemIndex, int infoIndex)
	{
		HeroSaleItem item = itemObjs[itemIndex].GetComponent<HeroSaleItem>();
		item.heroInfo = grossItems[infoIndex];
		item.nameLabel.text = grossItems[infoIndex].name;
		
		// Heroes for which IsCowCard holds take their price from CardExpSpTable by heroDataId; all
		// others take it from CardExpTable by quality and level.
		CardExpData cardExpData = DAO.CardExpTable.GetCardData(grossItems[infoIndex].quality, grossItems[infoIndex].level);
		if(GameDataManager.IsCowCard(item.heroInfo))
		{
			CardExpSpData cardExpSpData = DAO.CardExpSpTable.GetCardData(item.heroInfo.heroDataId);
			item.moneyLabel.text = cardExpSpData.price.ToString();
		}else{
			item.moneyLabel.text = cardExpData.price.ToString();
		}
		

		// A UIButtonMessage is added only when one is missing, so an item object that is shown
		// again keeps a single one.
		UIButtonMessage btnMsg = itemObjs[itemIndex].GetComponent<UIButtonMessage>();
		if(btnMsg == null){
			btnMsg = itemObjs[itemIndex].AddComponent<UIButtonMessage>();
		}
		btnMsg.target = gameObject;
		btnMsg.functionName = "OnItemClicked";
		
		// The check mark is rebuilt from heroes2BeSold, so an item object reused for another hero
		// shows the right state.
		item.check.isChecked = heroes2BeSold.Contains(item.heroInfo);		
	}
    
	void OnItemClicked(GameObject go)
	{
		if(itemFuncNotResponsable) return;
		HeroSaleItem item = go.GetComponent<HeroSaleItem>();
		
		if(item.check.isChecked)
		{
			for (int i = 0; i < heroesSold.Count; i++) {
				if(heroesSold[i] == item.heroInfo.heroId)
				{
					heroesSold.RemoveAt(i);
				}
			}
			for (int i = 0; i < heroes2BeSold.Count; i++) {
				if(heroes2BeSold[i] == item.heroInfo)
				{
					heroes2BeSold.RemoveAt(i);
				}
			}
		}else{ // item.check.isChecked == false
			heroesSold.Add(item.heroInfo.heroId);
			heroes2BeSold.Add(item.heroInfo);
		}

		item.check.isChecked = !item.check.isChecked;
		// The right button is shown while at least one hero is ticked and hidden when none is.
		if(heroesSold.Count >= 1)
		{
			if (!GameGUI.rightBtn.gameObject.activeSelf) {
				NGUITools.SetActive(GameGUI.rightBtn.gameObject, true);
			}
		}
		else
		{	
			NGUITools.SetActive(GameGUI.rightBtn.gameObject, false);
		}
		if(heroes2BeSold.Count >= 1)
		{
			if (!GameGUI.rightBtn.gameObject.activeSelf) {
				ShowRightBtn();
			}
		}
		else
		{
			HideRightBtn();
		}
	}
	
	/// <summary>
	/// The first ticked hero that needs a warning decides which message is shown, and the sale then
	/// waits for the dialog's OK, which okFunc points at SellSelectedHeroes.
	/// </summary>
	void CheckSale()
	{
		for(int i = 0; i < heroes2BeSold.Count; i++)
		{
			if(GameDataManager.IsStrengthened(heroes2BeSold[i]))
			{
				ModelDialog(StringResource.WARNING_EQUIPED_EXISTS);
				okFunc = "SellSelectedHeroes";
				return;
			}
			else if(heroes2BeSold[i].quality > 3)
			{
				ModelDialog(StringResource.WARNING_QUALITY_B_OR_HIGHER_EXISTS);
				okFunc = "SellSelectedHeroes";
				return;
			}
		}
		SellSelectedHeroes();
	}
	
	void SellSelectedHeroes()
	{
		// The button is hidden before sending, so it cannot send the same selection again while
		// the reply is pending.
		NGUITools.SetActive(GameGUI.rightBtn.gameObject, false);
		Server.instance.Send(new CMCardSell(heroesSold.ToArray()), 
			new EventReceiver(gameObject, "SellComplete"));
	}
	
	void SellComplete(EventReceiver eventReceiver)
	{
		// After the reply, the dialog is closed, both selections are cleared and every item object
		// is destroyed, so GetData and RefreshCurrPage rebuild the list from the updated hero
		// data.
		HideModelDialog();
		heroesSold.Clear();
		heroes2BeSold.Clear();
		
		grossItems.Clear();
		for(int i = 0; i < itemObjs.Count; i ++)
		{
			Destroy(itemObjs[i].gameObject);
		}
		itemObjs.Clear();
		GetData();
		RefreshCurrPage();
	}

}
