/*
 * Lists the heroes that match the static selectedCard's quality and typeNumber, leaving out any
 * that are locked, in the team or carrying runes. The player toggles heroes into registeredHeroes,
 * and their ids are sent to the server together with the static quality, row and index. Callers
 * must set selectedCard, quality, row and index before the page loads, because GetData and OnOkBtn
 * read them. Clicks reach OnItemClicked through UIButtonMessage, and RegistHero keeps the check
 * mark and the list in step. ToGeneralRecordPage clears the selection, both after the server
 * replies and when nothing was picked.
 */
using UnityEngine;
using System.Collections.Generic;
using Data;
using PersistentData;
using GameNetwork;

public class GeneralSelectPage : ScrollPage {
	public static CardData selectedCard = null;
	public static int noOfSelected = 0;
	
	List<HeroInfo> grossItems = new List<HeroInfo>();
	List<HeroInfo> registeredHeroes = new List<HeroInfo>();
	HeroInfo[] heroesInfo;	
	/// <summary>
	/// The item last clicked is kept in a field so that RegistHero, which takes no argument, can
	/// act on it.
	/// </summary>
	HeroSelectItem item;
	
	public static int quality;
	public static int row;
	public static int index;
	
	protected override void InitializeVariables()
	{
		base.InitializeVariables();
		
		itemPrefab = Resources.Load("PageItems/heroSelectItem") as GameObject;

        leftFunc = "ToGeneralRecordPage";
        rightFunc = "OnOkBtn";
        title = "wujianglu";
	}	
	
	protected override void GetData()
	{
		GameGUI.rightBtn.target = gameObject;
		grossItems.Clear();
		registeredHeroes.Clear();
		rightBtnText = "queding";
		
		heroesInfo = GlobalInfo.heroesInfo;
        int heroesLength = heroesInfo.Length;

        for (int i = 0; i < heroesLength; i++)
        {
            // A hero is offered only when both quality and typeNumber equal the selected card's,
            // so selectedCard must be set before GetData runs.
            if(heroesInfo[i].quality == selectedCard.quality && heroesInfo[i].typeNumber == selectedCard.typeNumber)
            {
                if (GameDataManager.IsLocked(heroesInfo[i].heroId)
		            || GameDataManager.IsTeamHero(heroesInfo[i])
		            || GameDataManager.IsEquipedRune(heroesInfo[i]))
                {
			        continue;
		        }
                grossItems.Add(heroesInfo[i]);
            }
        }
		totalItemsCount = grossItems.Count;
		noOfItemsPerPage = 20;
		noOfItemsPerScreen = 5;		

        if ( grossItems.Count == 0 )
        {
            FeedBack(StringResource.NO_REGIST_CARD_FOUND);
            HideRightBtn();
        }
	}
	
	protected override void ShowItemsInfo(int itemIndex, int infoIndex)
	{
		HeroSelectItem item = itemObjs[itemIndex].GetComponent<HeroSelectItem>();
		Log_QL.Debug("noofItems is:" + grossItems.Count + ";infoIndex is:" + infoIndex);
		item.heroInfo = grossItems[infoIndex];
		// The check mark is rebuilt from registeredHeroes each time, so it stays right when the
		// same item object is used to show another hero.
		item.check.isChecked = registeredHeroes.Contains(item.heroInfo);
		
		UIButtonMessage btnMsg = itemObjs[itemIndex].GetComponent<UIButtonMessage>();
		btnMsg.target = gameObject;
		btnMsg.functionName = "OnItemClicked";

        item.governingLabel.color = Color.white;
	}

    void OnItemClicked(GameObject go)
    {
		if(itemFuncNotResponsable) return;
		item = go.GetComponent<HeroSelectItem>();
        // A hero with any of its hp, atk or def strengthening levels above zero gets a warning
        // dialog instead of being toggled at once.
        if (item.heroInfo.hpStrLevel > 0 || item.heroInfo.atkStrLevel > 0 || item.heroInfo.defStrLevel > 0)
        {
            ModelDialog(StringResource.REGIST_DESPPEAR_WARNING);
        }
        else {
            RegistHero();
        }
        
	}
	
	void RegistHero()
	{
        // The check mark and the list always change together, so the check state tells whether the
        // hero is already in registeredHeroes.
        if (item.check.isChecked)
        {
            //取消选中
            registeredHeroes.Remove(item.heroInfo);

            item.check.isChecked = false;
        }
        else //item.check.isChecked == false
        {
            //选中
            registeredHeroes.Add(item.heroInfo);

            item.check.isChecked = true;
        }
	}

	/** 
	 * 用户点击右上角确定按钮后
	 * 把选中的registedHeroes老婆们记录好和quality,row,index一起
	 * 发送到服务器端	 
	 */
	void OnOkBtn()
	{
        // When nothing is selected, nothing is sent and the page returns straight to the record
        // page.
        if (registeredHeroes.Count == 0)
        {
            ToGeneralRecordPage(null);
            return;
        }
		List<int> list = new List<int>();
		for(int i = 0; i < registeredHeroes.Count; i++)
		{
            if (registeredHeroes[i] == null)
            {
                Log_QL.Error("jdoe null reference");
                continue;
            }
			list.Add(registeredHeroes[i].heroId);
		}
        // The server reply is routed to ToGeneralRecordPage, which clears the selection and
        // switches pages.
        Server.instance.Send(new CMCardRegist(quality, row, index, list.ToArray()), new EventReceiver(gameObject, "ToGeneralRecordPage"));		
	}
	
	/**
	 * 服务器在老婆记录成功后，会通知客户端.
	 */
	void ToGeneralRecordPage(EventReceiver eventReceiver)
	{
		// Clearing the selection here means the next visit to this page starts with nothing
		// selected.
		registeredHeroes.Clear();
		GameGUI.instance.SendMessage("ToGeneralRecordPage");
	}	
}
