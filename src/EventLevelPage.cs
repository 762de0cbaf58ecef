/*
 * Lists the levels of one event section that the player's level unlocks, and starts a battle from
 * a tapped level. GetData reads the section and event ids from PageInfo, filters the levels and
 * sets the row count, and ShowItemsInfo binds each row so its click reaches OnItemClick. A click
 * passes checks for clear count, a full hero bag and energy. Low energy starts a server round trip
 * that may open a buy dialog. Otherwise the level is stored, fight friends are refreshed, and
 * ToNextPage opens either the friends page or the army page.
 */
using System.Collections.Generic;
using Data;
using GameNetwork;
using CallaBex;
using UnityEngine;

public class EventLevelPage : ScrollPage
{
	public GameObject prefab;
	/// <summary>
	/// Row spacing. GetData copies it into the shared ScrollPage.itemsInterval and divides the
	/// panel height by it, e.g. 640 / 128 = 5 items per screen.
	/// </summary>
	public float itemHeight = 128;
	
	//实例变量
	private int _eventId;
	private int _sectionId;
	private LevelData[] _levelDataList;
	/// <summary>
	/// True from the moment UpdateFightFriends sends a request until OnFightFriendsResponse runs;
	/// OnItemClick ignores taps during that time.
	/// </summary>
	private bool _networking = false;
	/// <summary>
	/// Set only after every click check passes; ToNextPage hands it to LevelPage.selectedLevel.
	/// </summary>
	private LevelData _selectedLevelData;
	/// <summary>
	/// Created on first need and reused while it exists; OnBuyEnergyDialogContinue destroys it, so
	/// the next need builds a new one.
	/// </summary>
	private GameObject buyEnergyDialog;
	
	protected override void InitializeVariables()
	{
		base.InitializeVariables();
		
		itemPrefab = prefab;
	}

	protected override void GetData()
	{
		base.GetData();
		
		ScrollPage.itemsInterval = itemHeight;
		// itemsInterval is a shared static, so it must be set from this page's itemHeight before
		// the division.
		_noOfItemsPerScreen = panelHeight / ScrollPage.itemsInterval;
		
		//获取事件和章的Id参数
		PageInfo pageInfo = GetComponent<PageInfo>();
		if(pageInfo)
		{
			// Index 0 is the section id and index 1 is the event id, matching the array
			// EventListPage sends. Without PageInfo both ids keep their earlier values.
			int[] param = (int[])pageInfo.param.param;
			_sectionId = param[0];
			_eventId = param[1];
		}
		
		// UpdateList filters by _sectionId, so it must run after the ids are read.
		UpdateList();
		
		// UpdateList leaves the list null when no level is unlocked, which gives zero rows.
		if (_levelDataList == null)
		{
			totalItemsCount = 0;
		}
		else
		{
			totalItemsCount = _levelDataList.Length;
		}
	}
	
	protected override void ShowItemsInfo(int itemIndex,int infoIndex)
	{
		base.ShowItemsInfo(itemIndex,infoIndex);
		
		EventLevelItem item = itemObjs[itemIndex].GetComponent<EventLevelItem>();
		// infoIndex indexes the filtered array, not the section's full level list.
		item.levelData = _levelDataList[infoIndex];
		// A remaining count of 0 makes OnItemClick ignore the row.
		item.remainClearCount = GameManager.instance.levelManager.GetRemainClearCount(_levelDataList[infoIndex].levelId);
		// Routes the item's click to OnItemClick on this page.
		item.eventReceiver = gameObject;
		item.functionName = "OnItemClick";
	}
	
	private void OnItemClick(EventLevelItem sender)
	{
		if(_networking) return;
		
		if (itemFuncNotResponsable) return;
		
		if(sender.remainClearCount==0)
		{
			//已经通关该关卡
			return;
		}
		
		if (GameManager.instance.heroManager.isFull)
		{
			FeedBack(StringResource.MSG_CARDBAG_IS_FULL);
			return;
		}
		
		// With too little energy, the page asks the server for the energy purchase state instead
		// of entering. The level is not remembered, so the player must tap again after buying.
		if(GameManager.instance.playerManager.playerData.currentEnergy < sender.levelData.energy)
		{
			//发送确认是否购买体力的消息
			CMBuyEnergyState cmd = new CMBuyEnergyState();
			Server.instance.Send(cmd, new EventReceiver(gameObject,"OnBuyEnergyStateResponse"));
			
			return;
		}
		
		_selectedLevelData = sender.levelData;
		
		// The battle background is set before the friend refresh, so it holds this level's image
		// on either path through ToNextPage.
		BattleBkGnd.bkGndName = _selectedLevelData.img;
		UpdateFightFriends();
	}
	private void OnBuyEnergyStateResponse(EventReceiver r)
	{
		// Replies of any other message type are ignored.
		if(!(r.message is SMBuyEnergyState))
		{
			return;
		}
		
		SMBuyEnergyState sm = r.message as SMBuyEnergyState;
		
		// The cannot-buy-more code shows the next tier's gold cost and added time, and the other
		// known code shows a not-enough-energy message. Any other code is only logged.
		if(sm.errCode!=SMBuyEnergyState.ERR_OK)
		{
			Log_QL.Warn("Buy energy state fail. " + sm.errCode);
			if(sm.errCode==SMBuyEnergyState.ERR_CANNOT_BUY_MORE_TIME)
			{
				FeedBack(string.Format(StringResource.MSG_CANNOT_BUY_ENERGY_MORE, sm.nextLevelNeedGold, sm.nextLevelAddTime));
			}
			else if(sm.errCode==SMBuyEnergyState.ERR_CANNOT_BUY_MORE_TIME_AND_NEXT)
			{
				FeedBack(StringResource.MSG_ENERGY_NOT_ENOUGH);
			}
			return;
		}
		
		// A remaining time below 1 means no purchases are left, so it is logged and no dialog
		// appears.
		if(sm.remainTime<1)
		{
			Log_QL.Debug("Buy energy remain time is 0.");
			return;
		}
		
		QuestionDialog2 dialog;
		if(!buyEnergyDialog)
		{
			GameObject prefab = Resources.Load("Prefabs/UI/questionDialog2") as GameObject;
			if (!prefab)
        	{
        	    Log_QL.Error("Resource not found. Prefabs/UI/questionDialog2");
				return;
    	    }
			buyEnergyDialog = NGUITools.AddChild(gameObject,prefab);
			buyEnergyDialog.SetActive(false);
			
			buyEnergyDialog.transform.localPosition = new Vector3(0,0,-30);
			
			dialog = buyEnergyDialog.GetComponent<QuestionDialog2>();
		}
		else
		{
			dialog = buyEnergyDialog.GetComponent<QuestionDialog2>();
		}
		
		if(dialog)
		{
			dialog.target = gameObject;
			dialog.text1 = string.Format(StringResource.TEXT_BUY_ENERGY_TEXT,sm.gold);
			dialog.text2 = string.Format(StringResource.TEXT_BUY_MONEY_REMAIN_TIME,sm.remainTime);
			// With enough gold (e.g. gold 50 and cost 30), continue buys energy and close does
			// nothing. With less gold, continue opens recharge and no close function is set here.
			if(sm.gold<=GameManager.instance.playerManager.gold)
			{
				dialog.continueFuncionName = "OnBuyEnergyDialogContinue";
				dialog.closeFuncionName = "OnBuyEnergyDialogClose";
			}
			else if(GameManager.instance.playerManager.gold<sm.gold)
			{
				dialog.continueFuncionName = "OnShowRechargeDialog";
			}
			
			(buyEnergyDialog as GameObject).SetActive(true);
		}
		
	}
	/// <summary>
	/// The dialog is destroyed before the request, so buyEnergyDialog tests false afterwards and a
	/// later need rebuilds it.
	/// </summary>
	private void OnBuyEnergyDialogContinue()
	{
		//发送购买体力包的消息
		if(buyEnergyDialog)
		{
			GameObject.Destroy(buyEnergyDialog);
		}
		
		CMBuyEnergy cmd = new CMBuyEnergy();
		Server.instance.Send(cmd,new EventReceiver(gameObject,"OnBuyEnergyResponse"));
	}
	private void OnBuyEnergyDialogClose()
	{
		//Do nothing.
	}
	/// <summary>
	/// Only a failing reply is acted on, by logging its code.
	/// </summary>
	private void OnBuyEnergyResponse(EventReceiver r)
	{
		SMBuyEnergy sm = r.message as SMBuyEnergy;
		if(sm != null && sm.errCode != SMBuyEnergy.ERR_OK)
		{
			Log_QL.Warn("Buy energy fail. " + sm.errCode);
		}
	}
	
	private void OnShowRechargeDialog()
	{
		ShowRechargeDialog();
	}
	
	private void UpdateFightFriends()
	{
		_networking = true;
		// A true return means a request went out and its reply arrives at OnFightFriendsResponse.
		// False means nothing was sent, so the flag is cleared and the page moves on at once.
		if(GameManager.instance.fightFriendManager.UpdateFightFriends(new EventReceiver(gameObject,"OnFightFriendsResponse")))
		{
			
		}
		else
		{
			_networking = false;
			ToNextPage();
		}
		
	}
	
	private void OnFightFriendsResponse(EventReceiver r)
	{
		// The flag is cleared and the page moves on whatever the reply contains.
		_networking = false;
		ToNextPage();
	}

	private void ToNextPage()
	{
		LevelPage.selectedLevel = _selectedLevelData;
		LevelPage.eventId = _eventId;
		
		// With friends, the friends page is opened. Otherwise the army page opens directly, and
		// the chosen friend is reset to id -1 with no info. Either way the back command reopens
		// this page with the same param, or the event list when there is no PageInfo.
		if(GameManager.instance.fightFriendManager.GetFriendCount()>0)
		{
			PageInfo pageInfo = GetComponent<PageInfo>();
			if(pageInfo == null)
			{
				FightFriendsPage.pageParam = new PageParam(null, "ToEventListPage");
			}
			else
			{
				FightFriendsPage.pageParam = new PageParam(null, "ToEventLevelPage", pageInfo.param);
			}
			gameGUI.SendMessage("ToFightFriendsPage");
		}
		else
		{
			PageInfo pageInfo = GetComponent<PageInfo>();
			if(pageInfo == null)
			{
				MyArmyPage.pageParam = new PageParam(null, "ToEventListPage");
			}
			else
			{
				MyArmyPage.pageParam = new PageParam(null, "ToEventLevelPage", pageInfo.param);
			}

			FightFriendsPage.friendId = -1;
			FightFriendsPage.friendInfo = null;
			gameGUI.SendMessage("ToMyArmyPage");
		}
	}
	
	private void OnBackClick()
	{
		GameGUI gameGUI = NGUITools.FindInParents<GameGUI>(gameObject);
		if(!gameGUI)return;
		
		PageInfo pageInfo = GetComponent<PageInfo>();
		if(pageInfo)
		{
			// A back command stored in the page param takes priority; otherwise the main page
			// opens.
			if (!string.IsNullOrEmpty(pageInfo.param.backPageCommand))
			{
				gameGUI.SendMessage(pageInfo.param.backPageCommand, pageInfo.param.backPageParam);
				return;
			}
		}

		gameGUI.SendMessage("ToMainPage");
	}

	private void UpdateList()
	{
		LevelData[] temp = GameManager.instance.GetLevelInfoes(_sectionId);
		List<LevelData> levelList = new List<LevelData>();
		
		//不取等级不够的关卡
		for (int i = 0; i < temp.Length; i++)
		{
			// Levels whose levelLimit is above the player's level are left out, e.g. limit 10 is
			// hidden for a level 9 player.
			if (temp[i].levelLimit <= GameManager.instance.playerManager.playerData.level)
			{
				levelList.Add(temp[i]);
			}
		}
		
		if (levelList.Count == 0)
		{
			_levelDataList = null;
		}
		else
		{
			_levelDataList = levelList.ToArray();
		}
	}
	
	private int CompareLevelData(LevelData x, LevelData y)
	{
		return x.levelId-y.levelId;
	}
}
