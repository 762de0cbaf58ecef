/*
 * Shows the events sorted by event id and loads them from the server when the event manager has
 * none yet, then routes a tapped event by its type. InitializeVariables finds the invitation and
 * introduction child objects by name. ShowPageInfo hides both panels and clears the selected fight
 * friend whenever the page opens. GetData uses the cached list or sends CMEventList, whose reply
 * refills the list and redraws the page. Type 0 opens the level page with section and event ids,
 * types 2 and 3 open the introduction and invite code pages, and type 1 does nothing.
 */
using System;
using System.Collections.Generic;
using GameNetwork;
using UnityEngine;

public class EventListPage : ScrollPage
{
	public GameObject prefab;
	public float itemHeight = 128;
	
	//实现变量
	private EventData[] _eventList;
	
	//活动邀请码界面
	private EventInviteCodePage eventInvitationPage;
	private GameObject invitationCodePanel;
	
	//参加活动页面
	private EventIntroducePage eventIntroducePage;
	private GameObject introducePanel;

	protected override void InitializeVariables()
	{
		base.InitializeVariables();
		
		itemPrefab = prefab;
		
		// Children are matched by exact name. A missing name leaves its field null, and this
		// overload skips inactive children.
		Transform[] trans = gameObject.GetComponentsInChildren<Transform>();
		for (int i = 0; i < trans.Length; i++)
		{
			if("eventInvitationPage" == trans[i].name)
			{
				eventInvitationPage = trans[i].GetComponent<EventInviteCodePage>();
			}
			else if("eventInvitationPanel" == trans[i].name)
			{
				invitationCodePanel = trans[i].gameObject;
			}
			else if("eventIntroducePanel" == trans[i].name)
			{
				introducePanel = trans[i].gameObject;
			}
			else if("eventIntroducePage" == trans[i].name)
			{
				eventIntroducePage = trans[i].GetComponent<EventIntroducePage>();
			}
		}
	}
	
	public override float ShowPageInfo()
	{
		//清除活动邀请码界面
		NGUITools.SetActive(invitationCodePanel,false);
		NGUITools.SetActive(introducePanel,false);

		// Clears any friend chosen for an earlier battle, so a new event starts without one.
		FightFriendsPage.friendInfo = null;

		NS_ShowPageInfo();
		
		return base.ShowPageInfo();
	}

	protected override void GetData()
	{
		base.GetData();
		
		ScrollPage.itemsInterval = itemHeight;
		_noOfItemsPerScreen = panelHeight / ScrollPage.itemsInterval;
		
		UpdateList();
		
		// With nothing cached there are zero rows for now; OnEventListResponse sets the count and
		// redraws once the server answers.
		if (_eventList == null)
		{
			totalItemsCount = 0;
			LoadEventList();
		}
		else
		{
			totalItemsCount = _eventList.Length;
		}
	}
	
	protected override void ShowItemsInfo(int itemIndex,int infoIndex)
	{
		base.ShowItemsInfo(itemIndex,infoIndex);
		
		EventListItem item = itemObjs[itemIndex].GetComponent<EventListItem>();
		item.eventInfo = _eventList[infoIndex];
		item.eventReceiver = gameObject;
		item.functionName = "OnItemClick";
		// Each row's background sprite comes from the event's img field.
		item.bkGnd.spriteName = _eventList[infoIndex].img;
	}
	
	private void OnItemClick(EventListItem sender)
	{
		if (itemFuncNotResponsable) return;
		
		if(sender.eventInfo.eventType==0)
		{
			//活动事件
			SectionPage.selectedSectionId = sender.eventInfo.detailId;
			// The int array is read by EventLevelPage as section id at index 0 and event id at
			// index 1, and the back command returns to this list.
			GameGUI.instance.SendMessage("ToEventLevelPage",new PageParam(new int[]{sender.eventInfo.detailId,sender.eventInfo.eventId},"ToEventListPage"));
		}
		else if(sender.eventInfo.eventType==1)
		{
			//冠军赛事件
			
		}
		else if(sender.eventInfo.eventType==2)
		{
			//显示游戏介绍界面
			GameGUI.instance.SendMessage("ToEventIntroducePage",
										new PageParam(sender.eventInfo, "ToEventListPage"),
										SendMessageOptions.DontRequireReceiver);
		}
		else if(sender.eventInfo.eventType==3)
		{
			//显示活动邀请码界面
			GameGUI.instance.SendMessage("ToEventInviteCodePage",
										new PageParam(sender.eventInfo, "ToEventListPage"),
										SendMessageOptions.DontRequireReceiver);
		}
	}
	
	private void OnBackClick()
	{
		GameGUI gameGUI = NGUITools.FindInParents<GameGUI>(gameObject);
		if(gameGUI)
		{
			gameGUI.SendMessage("ToMainPage");
		}
	}

	private void LoadEventList()
	{
		CMEventList cmd = new CMEventList();
		Server.instance.Send(cmd,new EventReceiver(gameObject,"OnEventListResponse"));
	}
	private void OnEventListResponse(EventReceiver r)
	{
		// After the message check, the list is read again from the event manager rather than from
		// the message.
		if(!CheckMessage<SMEventList>(r))return;

		UpdateList();
		
		if (_eventList == null)
		{
			totalItemsCount = 0;
		}
		else
		{
			totalItemsCount = _eventList.Length;
		}
		
		RefreshCurrPage();
	}
	
	private void UpdateList()
	{
		_eventList = GameManager.instance.eventManager.GetEventList();
		
		//排序
		if(_eventList==null)return;
		
		// The sorted copy replaces the array returned by the event manager.
		List<EventData> temp = new List<EventData>(_eventList);
		
		temp.Sort(CompareEventData);
		
		_eventList = temp.ToArray();
	}
	
	private int CompareEventData(EventData x, EventData y)
	{
		// Orders by ascending eventId, e.g. ids 3 and 7 give -4, so 3 comes first.
		return x.eventId - y.eventId;
	}

	public override float HidePageInfo()
	{
		if (inGeneralInstruction)
		{
			inGeneralInstruction = false;
		}

		NS_HidePageInfo();
		
		return base.HidePageInfo();
	}
	
	//活动邀请码界面
	private void OnPanelCloseBtn()
	{
		NGUITools.SetActive(invitationCodePanel,false);
	}
	
	//游戏介绍界面
	private void OnIntroduceCloseBtn()
	{
		NGUITools.SetActive(introducePanel,false);
	}
}
