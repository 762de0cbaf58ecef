/*
 * Lets the player pick a friend's hero for a battle and keeps that choice in static fields that
 * other pages read and clear. ShowPageInfo resets the shared ScrollPage state and counts pages
 * from the fight friend manager. During the newcomer guide step it shows a single item that a
 * timed ForNewer, SetBlackMaskMsg and MakeNewerBtn chain prepares. A row click stores the friend's
 * hero, id, points and friend flag, then opens the army page with this page's pageParam. pageParam
 * decides where the left button and ToLevelPage return, and HidePageInfo empties it.
 */
using System;
using UnityEngine;
using GameNetwork;
using Data;

public class FightFriendsPage : ScrollPage
{
	//用于新手引导
	public static PageParam pageParam;

	public static HeroInfo friendInfo;
	public static bool isAlreadyFriend;
	public static int friendId;
	public static int friendshipPt;
	/// <summary>
	/// Points to the most recently initialized instance.
	/// </summary>
	public static FightFriendsPage instanceOfFightFriendsPage;
	
	/// <summary>
	/// Index of the first camp slot holding 4, or 0 when none does. For example, {1,4,2} gives 1
	/// and {1,2} gives 0, the same result as slot 0 holding 4.
	/// </summary>
	public static int fightFriendPos
	{
		get
		{
			int[] playerCamp = GameManager.instance.GetCampData();
			int index = 0;
			for (int i = 0; i < playerCamp.Length; i++)
			{
				if (playerCamp[i] == 4)
				{
					index = i;
					break;
				}
			}
			return index;
		}
	}
	
	private static FriendHeroInfo _friendHeroInfo;
	public static FriendHeroInfo friendHeroInfo
	{
		get
		{
			return _friendHeroInfo;
		}
		// Keeps friendInfo in step with the hero info; assigning null clears both.
		set
		{
			_friendHeroInfo = value;
			if (_friendHeroInfo != null)
			{
				friendInfo = _friendHeroInfo.heroInfo;
			}
			else
			{
				friendInfo = null;
			}
		}
	}
	
	protected override void InitializeVariables()
	{
		base.InitializeVariables();
		
		leftFunc = "ToLevelPage";
		instanceOfFightFriendsPage = this;
		title = "xuanzehaoyou";
		itemPrefab = Resources.Load("PageItems/fightFriendItem") as GameObject;
		useBkFrame = true;
	}

	public override float ShowPageInfo()
	{
		// An empty param leaves the left button without a receiver; otherwise the left button is
		// pointed at this object.
		if(pageParam.isEmpty)
		{
			leftFuncReceiver = null;
		}
		else
		{
			leftFuncReceiver = gameObject;
		}
		
		//指定该实例为通用滚动页面实例
		ScrollPage.instance = this;
		
		//设置滚动条初始位置
		scrollBarInitPosY = ScrollPage.scrollBar.GetComponent<Transform>().localPosition.y;
		
		//初始化变量
		ScrollPage.currPageIndex = 0;
		ScrollPage.mtOffsetY = 0;
		ScrollPage.currScrollPage = this;
		
		//初始化Panel属性
		ScrollPage.uiPanel.clipRange = ScrollPage.initClipRange;
		ScrollPage.panelHeight = Mathf.Abs(GameGUI.itemTopTrans.localPosition.y - ScrollPage.mtOffsetY - GameGUI.itemBottomTrans.localPosition.y);
		
		//取数据的方式为"页"
		ScrollPage.reconstructSinglePage = false;
		
		//显示页面数的标签
		SetPageLabelPanelActive(true);
		NGUITools.SetActive(ScrollPage.pageLabel.gameObject,true);

		// In the newcomer guide step exactly one item is shown, whatever the friend count.
		if (NEWER.guideStep == NEWER.LEVEL1_FUBEN && playerLevel == 1)
		{
			totalItemsCount = 1;
			currPageItemsCount = 1;
			pagesCount = 1;
			Invoke("ForNewer",0.5f);
		}
		else
		{
			totalItemsCount = GameManager.instance.fightFriendManager.GetFriendCount();
			// Ceiling division, e.g. 7 friends at 5 per page gives 6/5+1 = 2. Zero friends gives
			// -1/5+1 = 1, because C# truncates toward zero.
			pagesCount = (totalItemsCount - 1) / noOfItemsPerPage + 1;
		}
		
		// Zero friends always yields one page here, so the count is read once more before the page
		// is drawn.
		if(totalItemsCount==0 && pagesCount == 1)
		{
			//仍然再次尝试读取数据
			totalItemsCount = GameManager.instance.fightFriendManager.GetFriendCount();
			pagesCount = (totalItemsCount - 1) / noOfItemsPerPage + 1;
		}
		
		ShowPage(0);
		
		NGUITools.SetActive(ScrollPage.pageLabel.gameObject,true);
		
		// Returns a fixed 0.2 seconds.
		return 0.2f;
	}

	private void ForNewer()
	{
		gameGUI.guideGirlOffset = gameGUI.guideGirlInitOffset;
		gameGUI.SetGuideGirlActive(true);

		guidingInfoText = StringResource.SELECT_FIGHT_FRIEND;
		guidingInfoOverCallBack = SetBlackMaskMsg;
	}
	
	private void SetBlackMaskMsg()
	{
		blackMaskFunc = "MakeNewerBtn";
	}
	
	private void MakeNewerBtn()
	{
		blackMaskFunc = "nullfunc";
		// Item 0 must already exist. Its head-tap info and drag component are removed so that only
		// the guided tap works.
		FightFriendItem ffi = itemObjs[0].GetComponent<FightFriendItem>();
		ffi.headIcon.click2ShowInfo = false;
		UnityEngine.Object.DestroyImmediate(ffi.headIcon.GetComponent<LSDraggableItem>());
		NEWER.MakeNewer(itemObjs[0]);
	}
	
	public void GetFriendList(EventReceiver eventReceiver)
	{
		// Only checks the message type; nothing is stored.
		if(!CheckMessage<SMFightFriends>(eventReceiver))return;
	}
	
	protected override void ShowItemsInfo(int itemIndex, int infoIndex)
	{
		//卡片及其他组件信息
		FightFriendItem ffItem = itemObjs[itemIndex].GetComponent<FightFriendItem>();
		FriendHeroInfo heroInfo = GameManager.instance.fightFriendManager.GetAt(infoIndex);
		
		ffItem.friendData = heroInfo.friendData;
		
		if(heroInfo.heroInfo == null)
		{
			Log_QL.Error("heroInfo is null "+infoIndex);
		}
		ffItem.friendHeroInfo = heroInfo;
		
		
		// The click sends the row's object to OnItemClicked.
		UIButtonMessage ubm = itemObjs[itemIndex].AddComponent<UIButtonMessage>();
		ubm.functionName = "OnItemClicked";
		ubm.target = this.gameObject;
	}
	
	
	
	private void OnItemClicked(GameObject go)
	{
		if (itemFuncNotResponsable) return;
		
		FightFriendItem ffItem = go.GetComponent<FightFriendItem>();
		
		// Assigned through the property so that friendInfo follows.
		friendHeroInfo = ffItem.friendHeroInfo;
		friendId = ffItem.playerId;
		friendshipPt = ffItem.friendData.friendPoint;
		isAlreadyFriend = ffItem.friendData.isFriend;
		
		//跳转到我的阵容页面(已选定好友卡)
		MyArmyPage.pageParam = pageParam;
		GameGUI.instance.SendMessage("ToMyArmyPage");
	}
	
	//if用于新手引导
	public override float HidePageInfo()
	{
		// Undoes the guide setup on item 0 for the same condition under which ShowPageInfo applied
		// it.
		if (NEWER.guideStep == NEWER.LEVEL1_FUBEN && playerLevel == 1)
		{
			GameObject.Destroy(itemObjs[0].GetComponent<BoxCollider>());
			NEWER.RecoverNewer(itemObjs[0]);
		}

		pageParam.Empty();
		
		float tempTime = base.HidePageInfo();
		
		// The base hide time is discarded and a fixed 0.5 seconds is returned.
		return 0.5f;
	}

	private void ToLevelPage()
	{
		try
		{
			// An empty param returns to the level view; otherwise the stored back command is sent
			// with its param. If either send throws, leftFunc is sent to GameGUI, and the param is
			// emptied afterwards in every case.
			if(pageParam.isEmpty)
			{
				gameGUI.SendMessage("Return2Level");
			}
			else
			{
				GameGUI.instance.gameObject.SendMessage(pageParam.backPageCommand, pageParam.backPageParam);
			}
		}
		catch
		{
			GameGUI.instance.gameObject.SendMessage(leftFunc, SendMessageOptions.DontRequireReceiver);
		}
		
		//置空pageParam
		pageParam.Empty();
	}
	
	
}
