/*
 * A scrolling list for building the four-slot team. Slot 0 is the lead and slots 1 to 3 are
 * auxiliaries, chosen by the static currSelectMode. All edits go to myTeamArrCopy, a copy of
 * GlobalInfo.myTeamArr. The copy is committed only when the server reply has errCode 0, after
 * which the page returns to the main page. The total governing of the team must not exceed the
 * player's governing, and list items the remaining budget cannot afford are coloured red. Data
 * flows from GetData, which orders the list, through ShowItemsInfo for each item and
 * PostShowItemsInfo for the colours, then clicks, OK and the reply handlers.
 */
using UnityEngine;
using System.Collections.Generic;
using Data;
using GameNetwork;

public class HeroSelectPage : ScrollPage
{
	private List<GameObject> heroObjs;
	//主角必须在第一位,一定添加，且唯一
	public List<int> selectedHeroesCopy = new List<int>();
	private List<HeroSelectItem> heroSelectItems;
	
	public enum SelectMode{
		LeadHero,
		AuxHero,
	}
	public static SelectMode currSelectMode = SelectMode.LeadHero;
	public static int leadHeroId = 0;
	public static int newer_newUid = 0;
	
	public static HeroInfo headUpHero = null;
	
	
	
	private HeroInfo[] heroesInfo;
	//拷贝一份GlobalInfo.myTeamArr的内容,用来进行增加或者删除操作.
	private HeroInfo[] myTeamArrCopy;
	
	public static int remainingGoverning = 0;//当前管辖力
	
	protected override void InitializeVariables ()
	{
		// Set before the base call, so ScrollPage.instance points at this page.
		instance = this;
		base.InitializeVariables ();
		itemPrefab = Resources.Load("PageItems/heroSelectItem") as GameObject;
		heroSelectItems = new List<HeroSelectItem>();
		leftFunc = "ToMainPage";
		rightFunc = "OK";
		title = "wujiang";
		showHeroCount = true;
	}
	
	/// <summary>
	/// Moves the non-null members to the front in slot order and pads with null to four. For
	/// example, [null, A, null, B] becomes [A, B, null, null].
	/// </summary>
	HeroInfo[] myTeamArrCompact{
		get{
			//将null去除之后返回，保证长度不变为4.
			List<HeroInfo> l = new List<HeroInfo>();
			for (int i = 0; i < 4; i++) {
				if(myTeamArrCopy[i] != null)
					l.Add(myTeamArrCopy[i]);
			}
			while(l.Count < 4){
				l.Add(null);	
			}	
			return	l.ToArray();
		}
	}
	
	//待合并到heroesInfo的指定位
	List<HeroInfo> auxHeroes = new List<HeroInfo>();
	
	//没有排序-----------------------
	//heroesInfo为了保证HeroSelectPage显示的顺序和子节点之间相同
	//和GlobalInfo.heroInfo有重复的引用.
	private List<HeroInfo> grossItems = new List<HeroInfo>();
	
	/// <summary>
	/// The local auxHeroes holds every non-null slot including the lead, while the field holds only
	/// slots 1 to 3. grossItems lists every hero with the team members moved to the front.
	/// Inserting backwards at index 0 keeps slot order, so a team of [L, A, null, B] yields L, A,
	/// B, then the rest.
	/// </summary>
	protected override void GetData ()
	{
		heroesInfo = GlobalInfo.heroesInfo;
		grossItems.Clear();
		GameGUI.rightBtn.target = gameObject;
		List<HeroInfo> auxHeroes = new List<HeroInfo>();
		myTeamArrCopy = new HeroInfo[4];
		for (int i = 0; i < 4; i++) {
			myTeamArrCopy[i] = GlobalInfo.myTeamArr[i];
			if(myTeamArrCopy[i] != null){
				auxHeroes.Add(myTeamArrCopy[i]);
			}
		}
		
		this.auxHeroes.Clear();
		for (int i = 1; i < 4; i++) {
			if(myTeamArrCopy[i] != null)
				this.auxHeroes.Add (myTeamArrCopy[i]);
		}
		
		rightBtnText = "queding";
		NGUITools.SetActive(GameGUI.rightBtn.gameObject, false);
		noOfItemsPerPage = 20;
		noOfItemsPerScreen = 5f;
		for (int i = 0; i < heroesInfo.Length; i++) {
			grossItems.Add(heroesInfo[i]);
		}
		for (int i = auxHeroes.Count - 1 ; i >= 0 ; i--) {
			grossItems.Remove(auxHeroes[i]);
			grossItems.Insert(0, auxHeroes[i]);
		}
		
		// Outside lead mode, the first entry is dropped, which is the slot 0 hero when one is set.
		if(currSelectMode != SelectMode.LeadHero){
			grossItems.RemoveAt(0);
		}
		
		totalItemsCount = grossItems.Count;
		countInfoLabel.gameObject.SetActive(true);
		PersistentData.PlayerData playerData = GameManager.instance.GetPlayerData();
		countInfoLabel.text = totalItemsCount.ToString() + "/" + playerData.cardCount.ToString();
		if(NEWER.guideStep == NEWER.LEVEL2_EQUIPNEWCARD &&
			playerLevel == 2)
		{
			// Delayed so the list items exist before the guide marks one.
			Invoke("ForNewer", 0.5f);
		}
	}
	
	/// <summary>
	/// Marks the third list item for the guide and removes its info click and both drag components,
	/// so at least three items must exist.
	/// </summary>
	void ForNewer()
	{
		NEWER.MakeNewer(itemObjs[2]);
		HeroSelectItem item = itemObjs[2].GetComponent<HeroSelectItem>();
		item.headIcon.click2ShowInfo = false;
		DestroyImmediate(item.headIcon.GetComponent<LSDraggableItem>());
		DestroyImmediate(itemObjs[2].GetComponent<LSDraggableItem>());
	}
	
	/// <summary>
	/// remaining = player governing minus the team's total. In lead mode, the current lead's cost
	/// is added back because it will be replaced, which requires slot 0 to be non-null. For
	/// example, with a player governing of 100 and a team of 30+20+15, aux mode gives 35 and lead
	/// mode gives 65.
	/// </summary>
	void UpdateGoverning(){
		int sum = 0;
		for (int i = 0; i < myTeamArrCopy.Length; i++) {
			if(myTeamArrCopy[i] != null)
				sum += myTeamArrCopy[i].governing;
		}
		
		remainingGoverning = GameManager.instance.playerManager.playerData.governing - sum;
		if(currSelectMode != SelectMode.AuxHero){
			remainingGoverning += myTeamArrCopy[0].governing;
		}
		
	}
	
	/// <summary>
	/// Rebuilds selectedHeroesCopy from MainPage's hero list on every item, then wires the item's
	/// click to OnItemClicked.
	/// </summary>
	protected override void ShowItemsInfo (int itemIndex, int infoIndex)
	{
		NGUITools.SetActive(GameGUI.rightBtn.gameObject, false);
		selectedHeroesCopy.Clear();
		for (int i = 0; i < MainPage.instance.myHeroesList.Count; i++) {
			selectedHeroesCopy.Add(MainPage.instance.myHeroesList[i].heroId);
		}
		
		HeroSelectItem item = itemObjs[itemIndex].GetComponent<HeroSelectItem>();
		UIPanel detectPanel = item.headIcon.GetComponent<UIPanel>();
		if(detectPanel)
			DestroyImmediate(detectPanel);
		heroSelectItems.Add(item);
		UIButtonMessage UIbtnMessage = itemObjs[itemIndex].GetComponent<UIButtonMessage>();
		UIbtnMessage.functionName = "OnItemClicked";
		UIbtnMessage.target = gameObject;
		UIbtnMessage.trigger = UIButtonMessage.Trigger.OnClick;
		
		item.label.text = grossItems[infoIndex].name;
		item.itemIndex = infoIndex;
		item.heroId = grossItems[infoIndex].heroId;
		item.heroInfo = grossItems[infoIndex];
		
		if(currSelectMode == SelectMode.LeadHero){
			if(item.heroId == leadHeroId){
				item.check.isChecked  = true;
			}
		}else{
			// Team members show as checked and highlighted. Others are darkened once all four
			// slots are filled.
			if(auxHeroes.Contains(item.heroInfo)){//已经被添加机制
				item.btnMode = ItemBtnMode.HighLight;
				item.check.isChecked  = true;
			}
			else{
				if(NoOfHeroes == 4){
					item.btnMode = ItemBtnMode.DarkLight;
				}
				item.check.isChecked  = false;
			}
		}
	}
		
	protected override void PostShowItemsInfo ()
	{
		CheckItemsGoverning();
	}
	
	/// <summary>
	/// A hero costing more than the remaining budget turns red, unless it is already on the team,
	/// since its cost is already in the sum.
	/// </summary>
	void CheckItemsGoverning(){
		UpdateGoverning();
		for (int i = 0; i < itemObjs.Count; i++) {
			HeroSelectItem temp = itemObjs[i].GetComponent<HeroSelectItem>();
			if(temp.heroInfo.governing > remainingGoverning){
				temp.governingLabel.color = Color.red;
				for (int j = 0; j < myTeamArrCopy.Length; j++) {
					if(myTeamArrCopy[j] != null && myTeamArrCopy[j] == temp.heroInfo){
						temp.governingLabel.color = Color.white;
					}
				}
			}else{
				temp.governingLabel.color = Color.white;	
			}
		}
	}
	
	void OnItemClicked(GameObject go){
		if(itemFuncNotResponsable)	return;
		HeroSelectItem heroSelectItem = go.GetComponent<HeroSelectItem>();
		HeroInfo itemInfo = heroSelectItem.heroInfo;
		// In lead mode the pick takes slot 0, leaving any aux slot it held. CMTeamLeader is sent
		// at once, without waiting for OK.
		if(currSelectMode == SelectMode.LeadHero)//选择主角就只有一个
		{
			for (int i = 1; i < myTeamArrCopy.Length; i++) {
				if(myTeamArrCopy[i] == heroSelectItem.heroInfo){
					myTeamArrCopy[i] = null;
					break;
				}
			}
			myTeamArrCopy[0] = itemInfo;
			
			int sum = 0;
			for (int i = 0; i < myTeamArrCopy.Length; i++) {
				if(myTeamArrCopy[i] != null){
					sum += myTeamArrCopy[i].governing;
				}
			}
			if(sum <= GameManager.instance.playerManager.playerData.governing)
			{
				CMTeamLeader message = new CMTeamLeader(){
					leaderCardUid = myTeamArrCompact[0].heroId
				};
				Server.instance.Send(message, new EventReceiver(gameObject, "GetSMTeamLeader"));
			}else{
				//管辖力不足，
				FeedBack(StringResource.GOVERNING_NOT_ENOUGH);
			}
		}
		else{
			// Relies on the colours last set by CheckItemsGoverning.
			if(heroSelectItem.governingLabel.color == Color.red)
			{
				FeedBack(StringResource.GOVERNING_NOT_ENOUGH);
				return;
			}
			AddHeroSelection(heroSelectItem);
			CheckItemsGoverning();

		
			if(NEWER.guideStep == NEWER.LEVEL2_EQUIPNEWCARD &&
				playerLevel == 2)
			{
				NEWER.RecoverNewer(itemObjs[2]);
				NEWER.MakeNewer(GameGUI.rightBtn.gameObject);
			}
		}
	}
	
	public override float HidePageInfo(){
		heroSelectItems.Clear();
		NGUITools.SetActive(countInfoLabel.gameObject, false);
		if(NEWER.guideStep == NEWER.LEVEL2_EQUIPNEWCARD &&
			playerLevel == 2)
		{
			NEWER.RecoverNewer(GameGUI.rightBtn.gameObject);
		}
		return base.HidePageInfo();
	}
	
	/// <summary>
	/// 增加武将
	/// 当减少一个武将的时候：对其他武将恢复为高亮显示
	/// </summary>
	public void AddHeroSelection(HeroSelectItem item){
		// Ignores the first hero in MainPage's list. A checked item is removed from its slot, and
		// an unchecked one fills the first empty slot unless all four are full.
		if(item.heroId == selectedHeroesCopy[0]) return;
		if(item.check.isChecked)//移除武将
		{
			NGUITools.SetActive(GameGUI.rightBtn.gameObject, true);
			for (int i = 0; i < myTeamArrCopy.Length; i++) {
				if(myTeamArrCopy[i] != null && myTeamArrCopy[i] ==item.heroInfo){
					myTeamArrCopy[i] = null;
					auxHeroes.Remove(item.heroInfo);
					break;
				}
			}
			// A count of three here means the team was full before this removal, so the darkened
			// items are restored.
			if(NoOfHeroes == 3){//由满的状态转为未满的状态(4个位置不为null-> 3个位置都不为null)-恢复亮显
				for (int i = 0; i < itemObjs.Count; i++) {
					HeroSelectItem temp = itemObjs[i].GetComponent<HeroSelectItem>();
					for (int j = 0; j < myTeamArrCopy.Length; j++) {
						if(myTeamArrCopy[j] != temp.heroInfo && temp.heroInfo != myTeamArrCopy[0]){
							temp.btnMode = ItemBtnMode.HighLight;
						}
					}
				}
			}
			item.check.isChecked = false;
			// A second pass clears any other slot still holding the same hero.
			for (int i = 0; i < 4; i++) {
				if(myTeamArrCopy[i] == null)continue;
				if(myTeamArrCopy[i] == item.heroInfo){
					myTeamArrCopy[i] = null;
				}
			}
		}else//增加武将 不应该包含主角
		{
			if(NoOfHeroes == 4)return;
			NGUITools.SetActive(GameGUI.rightBtn.gameObject, true);
			item.check.isChecked = true;
			//将选中的武将添加到右侧Item中.
			for (int i = 0; i < 4; i++) {
				if(myTeamArrCopy[i] == null){
					myTeamArrCopy[i] = GameManager.instance.heroManager.GetHeroInfo(item.heroId);
					auxHeroes.Add(item.heroInfo);
					break;
				}
			}
			
			// When the team becomes full, every item is darkened except the members of slots 1 to
			// 3.
			if(NoOfHeroes == 4){//由未满的状态转为满的状态(3个位置都不为null-> 4个位置不为null)-变暗
				for (int i = 0; i < itemObjs.Count; i++) {
					HeroSelectItem temp = itemObjs[i].GetComponent<HeroSelectItem>();
					temp.btnMode = ItemBtnMode.DarkLight;
					for (int j = 1; j < 4; j++) {
						if(myTeamArrCopy[j] == null)	continue;
						if(myTeamArrCopy[j].heroId == temp.heroId){
							temp.btnMode = ItemBtnMode.HighLight;
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Sums the governing of all four slots. memberIds follows slot order and leaves empty slots at
	/// 0, so [L, A, null, B] gives [A.id, 0, B.id].
	/// </summary>
	void OK()
	{
		int sum = 0;//所有四个上阵的武将管辖力之和，不减去主角的，此时主角已经换上了
		int[] memberIds = new int[3];//还有挑选的其他三位武将,
		if(myTeamArrCopy[0] != null){
			sum += myTeamArrCopy[0].governing;
		}
		for (int i = 1; i < myTeamArrCopy.Length; i++) {
			if(myTeamArrCopy[i] != null){
				sum += myTeamArrCopy[i].governing;
				memberIds[i-1] = myTeamArrCopy[i].heroId;
			}
		}
		
		//管辖力满足才发消息
		if(sum <= GameManager.instance.playerManager.playerData.governing)
		{
			if(currSelectMode == SelectMode.LeadHero){
				CMTeamLeader message = new CMTeamLeader(){
					leaderCardUid = myTeamArrCopy[0].heroId
				};
				Server.instance.Send(message, new EventReceiver(gameObject, "GetSMTeamLeader"));
			}else if(currSelectMode == SelectMode.AuxHero){
				Log_QL.Debug("send message");
				Server.instance.Send(new CMTeamMember(memberIds[0],memberIds[1],memberIds[2]), new EventReceiver(gameObject, "GetSMTeamMember"));
			}
			
		}else{
			//管辖力不足，
			FeedBack(StringResource.GOVERNING_NOT_ENOUGH);
		}
	}
	
	/// <summary>
	/// Only errCode 0 commits, by assigning the copy array itself to GlobalInfo.myTeamArr and
	/// leaving for the main page. Otherwise the error is logged and the page stays uncommitted.
	/// </summary>
	private void GetSMTeamLeader(EventReceiver eventReceiver){
		if(!CheckMessage<SMTeamLeader>(eventReceiver))
		{
			return;
		}
		
		if(!(eventReceiver.message is SMTeamLeader)){
			Log_QL.Error("SMTeamLeader fail. " + eventReceiver.message);
			return;
		}
		
		SMTeamLeader message = eventReceiver.message as SMTeamLeader;
		
		if (message.errCode == 0)  
		{
			 //主角--成功
			GlobalInfo.myTeamArr = myTeamArrCopy;
			Log_QL.Warn("send a msg 2 the server");
			GameGUI.instance.SendMessage("ToMainPage");
			return;
		}
		else{
			//默认-- 失败
			Log_QL.Error("SMTeamLeader fail. errCode: " + message.errCode);
			return;
		}
	}
	
	/// <summary>
	/// Same commit rule as GetSMTeamLeader, for the auxiliary members.
	/// </summary>
	private void GetSMTeamMember(EventReceiver eventReceiver){
		if(!CheckMessage<SMTeamMembers>(eventReceiver))
		{
			return;
		}
		
		if(!(eventReceiver.message is SMTeamMembers)){
			Log_QL.Error("CMTeamMember fail. " + eventReceiver.message);
			return;
		}
		
		SMTeamMembers message = eventReceiver.message as SMTeamMembers;
		
		if (message.errCode == 0)  
		{
			Log_QL.Debug("get message");
			GlobalInfo.myTeamArr = myTeamArrCopy;
			GameGUI.instance.SendMessage("ToMainPage");
			return;
		}
		else{
			//默认-- 失败
			Log_QL.Error("CMTeamMember fail. errCode: " + message.errCode);
			return;
		}
	}
	
	/// <summary>
	/// Counts the non-null slots, from 0 to 4.
	/// </summary>
	int NoOfHeroes{
		get{
			int count = 0;
			for (int i = 0; i < myTeamArrCopy.Length; i++) {
				if(myTeamArrCopy[i] != null){
					count += 1;
				}
			}
			return count;
		}
	}
}
