/*
 * Lists the levels of the chosen section, normal or advanced, as scrollable items and starts a
 * level when one is clicked. GetData loads the level array, ShowItemsInfo fills each visible item
 * with a new or clear mark and routes its click to OnItemClicked. ShowPageInfo may first ask the
 * server for the fight-friend list. A click checks remaining clears, energy and hero-bag space,
 * then opens the army page or the fight-friends page. Low energy starts a server round trip:
 * buy-energy state, a confirm dialog, then the purchase. Static fields keep the selection and
 * request timing between page shows.
 */
using UnityEngine;
using DAO;
using Data;
using GameNetwork;
using CallaBex;

public class LevelPage : ScrollPage {
	/// <summary>
	/// ShowPageInfo moves the head-up index to the level with this id. With -1, the index from
	/// GetData stays unless some level has id -1.
	/// </summary>
	public static int headUpLevelId = -1;

	private static LevelData _selectedLevel;
	/// <summary>
	/// The setter recomputes isNewLevel by comparing the level id with the player's cleared stage
	/// id for that difficulty. For example, normalStageId 5 and levelId 6 gives true. A difficult
	/// value other than 1 or 2 leaves isNewLevel as it was. The value must not be null, since its
	/// difficult field is read at once.
	/// </summary>
	public static LevelData selectedLevel {
		get {
			return _selectedLevel;
		}
		set {
			_selectedLevel = value;
			if (_selectedLevel.difficult == 1) {
				if (GameManager.instance.GetPlayerData ().normalStageId < selectedLevel.levelId) {
					isNewLevel = true;
				} else {
					isNewLevel = false;
				}
			} else if (_selectedLevel.difficult == 2) {
				if (GameManager.instance.GetPlayerData ().difficultStageId < _selectedLevel.levelId) {
					isNewLevel = true;
				} else {
					isNewLevel = false;
				}
			}
		}
	}
	public static int eventId;


	/// <summary>
	/// -1 means the friend list has never been received successfully. Only GetFriendList sets it,
	/// and only on ERR_OK.
	/// </summary>
	private static float lastRequestTime = -1f;

	public static int lastAccomplishedLevelId;
	public static int noOfItemsOfLastEntry;
	public static bool hasFriendPlot;
	public static bool isNewLevel;

	bool canRequest;

	/// <summary>
	/// Created on first need and reused while it exists. OnBuyEnergyDialogContinue destroys it, so
	/// the next purchase rebuilds it.
	/// </summary>
	GameObject buyEnergyDialog;


	/// <summary>
	/// Picks the item prefab, the back-navigation function and the title key from
	/// LevelItem.isAdvancedLevel.
	/// </summary>
	protected override void InitializeVariables () {
		base.InitializeVariables ();
		this.itemPrefab = Resources.Load ("PageItems/levelItem") as GameObject;

		if (LevelItem.isAdvancedLevel) {
			leftFunc = "ToAdvSectionPage";
		} else {
			leftFunc = "ToSectionPage";
		}
		
		if (LevelItem.isAdvancedLevel)
		{
			title = "jingyingfuben";
		}
		else
		{
			title = "fuben";
		}
	}

	public override float ShowPageInfo() {
		eventId = 0;
		leftFunc = LevelItem.isAdvancedLevel ? "ToAdvSectionPage" : "ToSectionPage";
		gameGUI.SetTitle(LevelItem.isAdvancedLevel ? "jingyingfuben" : "fuben");
		NGUITools.SetActive(GameGUI.bottomGUI, true);
		NGUITools.SetActive(GameGUI.topGUI, true);
        
        // A request goes out if none has succeeded, if the player has no friends, or if more than
        // 300 seconds passed since the last success. For example, a success at 100s with the page
        // shown at 350s gives 250, so no request; at 401s one is sent.
        if(lastRequestTime < 0f || hasNoFriends)
        {
            canRequest = true;
        }
        else if(Time.time - lastRequestTime > 300f)
        {
            canRequest = true;
        }
        else
        {
            canRequest = false;
        }
		if (canRequest)
		{
			Server.instance.Send(new CMFightFriends (), new EventReceiver (this.gameObject, "GetFriendList"));
		}

		// Clears any friend hero chosen earlier, so a new run starts without a helper.
		FightFriendsPage.friendHeroInfo = null;

		base.ShowPageInfo ();
		// Overrides the head-up index GetData chose from lastAccomplishedLevelId. It relies on
		// levelDatas being filled, which only GetData does.
		for (int i=0; i<levelDatas.Length; i++) {
			if (levelDatas [i].levelId == headUpLevelId) {
				headUpItemIndex = i;
				break;
			}
		}

		NS_ShowPageInfo ();

		return 0.15f;
	}

	/// <summary>
	/// Shows the dark mask and guide girl with the rune hint; a click on the mask calls
	/// func_NSOnPanelClicked on this object.
	/// </summary>
	void ShowRuneInfo()
	{
		gameGUI.SetBlackMaskActive (true);
		gameGUI.SetGuideGirlActive (true);
		UIButtonMessage evtr = gameGUI.blackMask.GetComponent<UIButtonMessage> ();
		evtr.target = this.gameObject;
		evtr.functionName = func_NSOnPanelClicked;
		this.guidingInfoText = StringResource.GUIDE_RUNE;
	}
	 private const string ToMainPageStr = "ToMainPage";
	 void ToMainPage () {
        gameGUI.SendMessage(ToMainPageStr);
	}

	bool hasNoFriends
	{
		get
		{
			return GameManager.instance.fightFriendManager.GetFriendCount() <= 0;
		}
	}

	/// <summary>
	/// Records the time only on success, so a failed request is retried on the next show.
	/// </summary>
	void GetFriendList(EventReceiver eventReceiver)
	{
		if (!CheckMessage<SMFightFriends>(eventReceiver))
		{
			 return;
		}

		SMFightFriends msg = eventReceiver.message as SMFightFriends;
		if (msg.errCode != SMFightFriends.ERR_OK)
		{
			return;
		}
		lastRequestTime = Time.time;
	}

	LevelData[] levelDatas;
	/// <summary>
	/// Loads normal levels by SectionPage's section id or difficult levels by AdvSectionPage's.
	/// Head-up goes to the last clicked level when it is in this list.
	/// </summary>
	protected override void GetData () {
		noOfItemsPerPage = 20;
		noOfItemsPerScreen = 5f;

		if (!LevelItem.isAdvancedLevel)
		{
			levelDatas = GameManager.instance.GetLevelInfoes(SectionPage.selectedSectionId);
		}
		else
		{
			levelDatas = GameManager.instance.GetDifficultLevelInfoes(AdvSectionPage.selectedSectionId);
			Log_QL.Warn ("level id is:" + SectionPage.selectedSectionId);
			Log_QL.Warn (levelDatas.Length);
		}
		totalItemsCount = levelDatas.Length;
		for(int i=0; i<totalItemsCount; i++){
			if( levelDatas[i].levelId == lastAccomplishedLevelId){
				headUpItemIndex = i;
				break;
			}
		}
	}

	/// <summary>
	/// During the first-level guide step at player level 1, the first item loses its drag component
	/// and is marked for the guide. HidePageInfo restores it.
	/// </summary>
	void ForNewer()
	{
		if (NEWER.guideStep == NEWER.LEVEL1_FUBEN && playerLevel == 1) {
			DestroyImmediate(itemObjs[0].GetComponent<LSDraggableItem>());
			NEWER.MakeNewer(itemObjs[0]);
		}

		NS_ForNewer ();
	}
	
	/// <summary>
	/// itemIndex picks the reused item object and infoIndex the level shown in it. A level whose id
	/// exceeds the cleared stage id shows new2; otherwise it shows clear in green. For example,
	/// with normalStageId 3, level 4 is new and level 3 is clear.
	/// </summary>
	protected override void ShowItemsInfo (int itemIndex, int infoIndex) {
		LevelItem levelItem = itemObjs[itemIndex].GetComponent<LevelItem>();
		levelItem.levelData = levelDatas[infoIndex];

		if (!LevelItem.isAdvancedLevel)
		{
			NGUITools.SetActive(levelItem.remainLabel.gameObject, false);

			if (GameManager.instance.GetPlayerData().normalStageId < levelItem.levelData.levelId)
			{
				levelItem.newClearSprite.spriteName = "new2";
				levelItem.newClearSprite.transform.parent.GetComponent<Animation>().Play("newLabelScale");
			}
			else
			{
				levelItem.newClearSprite.spriteName = "clear";
				levelItem.newClearSprite.color = Color.green;
			}
		}
		else
		{
			levelItem.remainClearCount = GameManager.instance.levelManager.GetRemainClearCount(levelDatas[infoIndex].levelId);

			if (GameManager.instance.GetPlayerData().difficultStageId < levelItem.levelData.levelId)
			{
				levelItem.newClearSprite.spriteName = "new2";
				levelItem.newClearSprite.gameObject.AddComponent<LSScaleTween>();
				levelItem.newClearSprite.gameObject.SendMessage("StartEffect");
			}
			else
			{
				levelItem.newClearSprite.spriteName = "clear";
				levelItem.newClearSprite.color = Color.green;
			}
		}
		
		UIButtonMessage message = itemObjs[itemIndex].AddComponent<UIButtonMessage>();
		
		message.target = this.gameObject;
		message.functionName = "OnItemClicked";
	}

	private void HideGuideGirl()
	{
		gameGUI.SetBlackMaskActive (false);
		gameGUI.SetGuideGirlActive (false);
	}

	/// <summary>
	/// Assigning selectedLevel first matters because it recomputes isNewLevel, which the
	/// friend-plot check below reads. An advanced level with no remaining clears stops before
	/// anything is recorded.
	/// </summary>
	void OnItemClicked (GameObject go) {
		if (itemFuncNotResponsable) { return; }
		LevelItem levelItem = go.GetComponent<LevelItem>();
		selectedLevel = levelItem.levelData;

		if (LevelItem.isAdvancedLevel)
		{
			if (levelItem.remainClearCount <= 0)
			{
				return;
			}
		}

		lastAccomplishedLevelId = levelItem.levelData.levelId;
		PlotData[] plotDatas = PlotTable.GetPlotDatas(levelItem.levelData.levelId);

		hasFriendPlot = false;
		if (isNewLevel)
		{
			// Only a new level can have a friend plot: one with eventType 1 and camp 0. Such a
			// level skips friend selection.
			for (int i = 0; i < plotDatas.Length; ++i)
			{
				if (plotDatas[i].eventType == 1 && plotDatas[i].camp == 0)
				{
					 hasFriendPlot = true;
					 break;
				}
			}
		}
		// When energy is short, the level is not entered. The server is asked whether energy can
		// be bought, and the player must click the level again afterwards.
		if (GameManager.instance.playerManager.playerData.currentEnergy < selectedLevel.energy) {
			Server.instance.Send (new CMBuyEnergyState (), new EventReceiver (this.gameObject, "OnBuyEnergyStateResponse"));
			return;
		}
		else
		{
			if (GameManager.instance.heroManager.isFull)
			{
				FeedBack(StringResource.MSG_CARDBAG_IS_FULL);
				return;
			}

			// Reads the level again from LevelTable to get the battle background image name.
			LevelData _levelData = DAO.LevelTable.GetLevelData(selectedLevel.levelId);
			BattleBkGnd.bkGndName = _levelData.img;

			// With no friends or a friend plot, friendId -1 marks that no helper is chosen.
			if (hasNoFriends || hasFriendPlot)
			{
				FightFriendsPage.friendId = -1;
				gameGUI.SendMessage ("ToMyArmyPage");
			}
			else
			{
				gameGUI.SendMessage("ToFightFriendsPage");
			}
		}
	}
	
	private void OnBuyEnergyStateResponse (EventReceiver r) {
		if (!(r.message is SMBuyEnergyState)) { return; }
		
		SMBuyEnergyState msg = r.message as SMBuyEnergyState;
		
		// Error codes other than the two handled only log a warning.
		if (msg.errCode != SMBuyEnergyState.ERR_OK) {
			Log_QL.Warn ("Buy energy state fail. " + msg.errCode);
			
			if (msg.errCode == SMBuyEnergyState.ERR_CANNOT_BUY_MORE_TIME) {
				ModelDialog (string.Format (StringResource.MSG_CANNOT_BUY_ENERGY_MORE, msg.nextLevelNeedGold, msg.nextLevelAddTime));
				// Set after ModelDialog so the dialog's OK button runs ToChargePage.
				okFunc = "ToChargePage";
			} else if (msg.errCode == SMBuyEnergyState.ERR_CANNOT_BUY_MORE_TIME_AND_NEXT) {
				FeedBack (StringResource.MSG_ENERGY_NOT_ENOUGH);
			}
			
			return;
		}
		
		if (msg.remainTime < 1) {
			Log_QL.Debug ("Buy energy remain time is 0.");			
			
			return;
		}
		
		QuestionDialog2 script;
		
		if (!this.buyEnergyDialog) {
			GameObject prefab = Resources.Load ("Prefabs/UI/questionDialog2") as GameObject;
			
			if (!prefab) {
				Log_QL.Error ("Resource not found. Prefabs/UI/questionDialog2");
				
				return;
			}
			
			this.buyEnergyDialog = NGUITools.AddChild (gameObject, prefab);
			// Kept hidden while its texts and callbacks are set, then shown at the end. The z of
			// -30 sets its depth against the page.
			this.buyEnergyDialog.SetActive (false);
			this.buyEnergyDialog.transform.localPosition = new Vector3 (0, 0, -30);
			
			script = this.buyEnergyDialog.GetComponent <QuestionDialog2> ();
		} else {
			script = this.buyEnergyDialog.GetComponent <QuestionDialog2> ();
		}
		
		if (script) {
			script.target = gameObject;
			script.text1 = string.Format (StringResource.TEXT_BUY_ENERGY_TEXT, msg.gold);
			script.text2 = string.Format (StringResource.TEXT_BUY_MONEY_REMAIN_TIME, msg.remainTime);
			// With enough gold, continue buys energy. Otherwise continue opens the recharge dialog
			// and no close callback is set.
			if (msg.gold <= GameManager.instance.playerManager.gold)
			{
				script.continueFuncionName = "OnBuyEnergyDialogContinue";
				script.closeFuncionName = "OnBuyEnergyDialogClose";
			}
			else
			{
				script.text1 = string.Format(StringResource.TEXT_BUY_ENERGY_TEXT, msg.gold);
				if (GameManager.instance.playerManager.gold < msg.gold)
				{
					script.continueFuncionName = "OnShowRechargeDialog";
				}
			}
			
			this.buyEnergyDialog.SetActive (true);
		}
	}
	
	/// <summary>
	/// Destroys the dialog before sending the purchase request.
	/// </summary>
	void OnBuyEnergyDialogContinue () {
		if (this.buyEnergyDialog) {
			Destroy (this.buyEnergyDialog);
		}
		
		Server.instance.Send(new CMBuyEnergy (), new EventReceiver (this.gameObject, "OnBuyEnergyResponse"));
	}
	
	void OnBuyEnergyDialogClose () {
		
	}
	
	void OnShowRechargeDialog()
	{
		ShowRechargeDialog();
	}

	/// <summary>
	/// Only logs the result; the level is not entered automatically after buying.
	/// </summary>
	void OnBuyEnergyResponse (EventReceiver r) {
		if (!(r.message is SMBuyEnergy)) { return; }
		
		SMBuyEnergy msg = r.message as SMBuyEnergy;
		
		if (msg.errCode != SMBuyEnergy.ERR_OK) {
			Log_QL.Warn ("Buy energy fail. " + msg.errCode);
			
			return;
		}
		
		Log_QL.Debug ("BuyEnergy OK.");
	}

	/// <summary>
	/// Resets the head-up index and undoes the guide changes from ForNewer before the base page
	/// hides.
	/// </summary>
	public override float HidePageInfo () {
		headUpItemIndex = 0;
		if (NEWER.guideStep == NEWER.LEVEL1_FUBEN && playerLevel == 1) {
			NEWER.RecoverNewer(itemObjs[0]);
		}
		NS_HidePageInfo();
		return base.HidePageInfo ();
	}
	void ToChargePage()
	{
		gameGUI.SendMessage("ToRechargePage");
		HideModelDialog();
	}
}
