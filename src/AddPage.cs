/*
 * Lets the player pick up to five heroes to feed to the hero chosen on SingleUpgradePage.
 * ShowPageInfo copies SingleUpgradePage.heroes2BeEaten into heroesCopy, and GetData builds the
 * list of eligible heroes with unlocked material cards first. ShowItemsInfo and OnItemClicked show
 * and change only heroesCopy. The right button calls CheckOk, which warns on strengthened or
 * high-quality picks; OK then writes heroesCopy back and returns to the upgrade page, so leaving
 * by the left button keeps the earlier selection.
 */
using UnityEngine;
using System.Collections.Generic;
using Data;
using DAO;
using PersistentData;


public class AddPage : ScrollPage
{
	/// <summary>
	/// Working selection, edited by clicks until OK commits it; a hero counts as checked when this
	/// list contains it.
	/// </summary>
	public static List<HeroInfo> heroesCopy;

	#region privite variables
	/// <summary>
	/// Heroes shown, in display order, indexed by infoIndex in ShowItemsInfo; GetData only appends,
	/// so HidePageInfo clears it.
	/// </summary>
	List<HeroInfo> grossItems;
	int[] index2Id;
	GameObject newer_rightBtn;
	#endregion

	public AddPage() : base()
	{
	}

	protected override void InitializeVariables()
	{
		base.InitializeVariables();
		grossItems = new List<HeroInfo>();
		heroesCopy = new List<HeroInfo>();
		leftFunc = "ToSingleUpgradePage";
		rightFunc = "OK";
		title = "shengji";
		itemPrefab = Resources.Load("PageItems/addUpgradeItem") as GameObject;
		showHeroCount = true;
	}

	public override float ShowPageInfo()
	{
		// Hidden until a click adds or removes a hero.
		NGUITools.SetActive(GameGUI.rightBtn.gameObject, false);
		GameGUI.rightBtn.target = this.gameObject;
		heroesCopy.Clear();
		// An element-by-element copy, so unchecking here does not touch the upgrade page's list
		// until OK runs.
		for (int i = 0; i < SingleUpgradePage.heroes2BeEaten.Count; i++) {
			heroesCopy.Add(SingleUpgradePage.heroes2BeEaten[i]);
		}
		rightBtnText = "queding";
		GameGUI.rightBtn.target = this.gameObject;
		GameGUI.rightBtn.functionName = "CheckOk";

		// ForNewer reads itemObjs[0], and the half-second Invoke makes it run after
		// base.ShowPageInfo below has returned.
		if(NEWER.guideStep == NEWER.LEVEL2_UPGRADE && playerLevel == 2){
			Invoke("ForNewer", 0.5f);
		}
		return base.ShowPageInfo();
	}

	void ForNewer()
	{
		AddUpgradeItem addItem = itemObjs[0].GetComponent<AddUpgradeItem>();
		// The first item and its head icon lose their drag components while the guide highlights
		// that item.
		DestroyImmediate(itemObjs[0].GetComponent<LSDraggableItem>());
		DestroyImmediate(addItem.headIcon.GetComponent<LSDraggableItem>());
		NEWER.MakeNewer(itemObjs[0]);
		itemObjs[0].GetComponent<AddUpgradeItem>().headIcon.click2ShowInfo = false;
	}
	void CheckOk()
	{
		// The first offending hero stops the scan and shows one warning, with okFunc set to OK as
		// the dialog's confirm action.
		for (int i = 0; i < heroesCopy.Count; i++) {
			if (GameDataManager.IsStrengthened(heroesCopy[i])) {
				ModelDialog(StringResource.WARNING_EQUIPED_EXISTS);
				okFunc = "OK";
				return;
			}
			// For example, a quality of 4 or more triggers this warning and a quality of 3 does
			// not.
			if (heroesCopy[i].quality > 3) {
				ModelDialog(StringResource.WARNING_QUALITY_B_OR_HIGHER_EXISTS);
				okFunc = "OK";
				return;
			}
		}
		OK();
	}
	void OK()
	{
		HideModelDialog();
		// Clear and refill so both added and removed picks carry over.
		SingleUpgradePage.heroes2BeEaten.Clear();
		for (int i = 0; i < heroesCopy.Count; i++) {
			SingleUpgradePage.heroes2BeEaten.Add(heroesCopy[i]);
		}
		GameGUI.instance.gameObject.SendMessage("ToSingleUpgradePage");
	}

	protected override void GetData()
	{
		noOfItemsPerPage = 20;
		noOfItemsPerScreen = 5f;
		HeroInfo[] infos = GlobalInfo.heroesInfo;
		int len = infos.Length;

		#region 卡牌材料置于卡牌列表最前面
		List<HeroInfo> temp = new List<HeroInfo>();
		for (int i = 0; i < len; i++) {
			HeroInfo info = infos[i];
			// An unlocked material card is added before the exclusion checks below, so it is
			// listed even when it is the hero being upgraded or in the team.
			if (GameDataManager.IsMatCard(info) && !GameDataManager.IsLocked(info)) {
				temp.Add(info);
				continue;
			}
			if (SingleUpgradePage.hero2BeUpgraded == info || GameDataManager.IsLocked(info) || GameDataManager.IsTeamHero(info) || GameDataManager.IsMainCharactor(info)) {
				continue;
			}
			grossItems.Add(infos[i]);
		}
		// Inserting at 0 from the back keeps the cards' order: temp [A, B] inserts B, then A,
		// giving A, B, then the other heroes.
		for (int i = temp.Count - 1; i >= 0; i--) {
			grossItems.Insert(0, temp[i]);
		}
		#endregion

		totalItemsCount = grossItems.Count;
	}

	public override float HidePageInfo()
	{
		grossItems.Clear();
		if(NEWER.guideStep == NEWER.LEVEL2_UPGRADE && playerLevel == 2){
			NEWER.RecoverNewer(GameGUI.rightBtn.gameObject);
		}
		NGUITools.SetActive(countInfoLabel.gameObject, false);
		return base.HidePageInfo();
	}

	protected override void ShowItemsInfo(int itemIndex, int infoIndex)
	{
		AddUpgradeItem item = itemObjs[itemIndex].GetComponent<AddUpgradeItem>();
		UIButtonMessage btm = itemObjs[itemIndex].GetComponent<UIButtonMessage>();
		btm.target = this.gameObject;
		btm.functionName = "OnItemClicked";
		item.heroInfo = grossItems[infoIndex];
		if (GameDataManager.IsEquipedRune(grossItems[infoIndex])) {
			item.btnMode = ItemBtnMode.DarkLight;
			NGUITools.SetActive(item.equipRuneLabel.gameObject, true);
		}
		else {
			NGUITools.SetActive(item.equipRuneLabel.gameObject, false);
		}
		// A CardExpSpTable entry for the root hero overrides the exp from the quality-and-level
		// table.
		CardExpData data = CardExpTable.GetCardData(item.heroInfo.quality, item.heroInfo.level);
		item.nameLabel.text = item.heroInfo.name;
		CardExpSpData spData = CardExpSpTable.GetCardData(item.heroInfo.rootHeroDataId);
		if (spData != null) {
			item.expLabel.text = spData.outputExp.ToString();
		}
		else {
			item.expLabel.text = data.outputExp.ToString();
		}
		// The hero being upgraded is shown checked and dimmed; OnItemClicked ignores clicks on it.
		if (item.heroInfo == SingleUpgradePage.hero2BeUpgraded) {
			item.btnMode = ItemBtnMode.DarkLight;
			item.check.isChecked = true;
		}
		// Once five are picked, every unpicked item is dimmed.
		if (heroesCopy.Contains(item.heroInfo)) {
			item.check.isChecked = true;
		}
		else if (heroesCopy.Count == 5) {
			item.btnMode = ItemBtnMode.DarkLight;
		}
	}

	/// <summary>
	/// Opens the hero info page, which sends ToAddPage to come back here.
	/// </summary>
	void OnIconClicked(GameObject go)
	{
		if (itemFuncNotResponsable) {
			return;
		}
		HeadIcon icon = go.GetComponent<HeadIcon>();
		HeroInfoPage.instance.hero2Show = icon.heroInfo;
		HeroInfoPage.instance.returnMessage = "ToAddPage";
		GameGUI.instance.SendMessage("ToSingleHeroPage");
	}
	void OnItemClicked(GameObject go)
	{
		if (itemFuncNotResponsable) {
			return;
		}
		AddUpgradeItem item = go.GetComponent<AddUpgradeItem>();
		if (item.heroInfo == SingleUpgradePage.hero2BeUpgraded) {
			return;
		}
		if (item.check.isChecked) {
			item.check.isChecked = false;
			// Removing one of five frees a slot, so every visible item is lit again.
			if (heroesCopy.Count == 5) {
				for (int i = 0; i < currPageItemsCount; i++) {
					AddUpgradeItem pageItem = itemObjs[i].GetComponent<AddUpgradeItem>();
					pageItem.btnMode = ItemBtnMode.HighLight;
				}
			}
			NGUITools.SetActive(GameGUI.rightBtn.gameObject, true);
			heroesCopy.Remove(item.heroInfo);
			Log_QL.Debug(heroesCopy.Count);
		}
		else {
			// At five picks a further pick is ignored.
			if (heroesCopy.Count == 5) {
				return;
			}
			heroesCopy.Add(item.heroInfo);
			item.check.isChecked = true;
			// The fifth pick lights picked items and dims the rest among the currPageItemsCount
			// visible ones.
			if (heroesCopy.Count == 5) {
				for (int i = 0; i < currPageItemsCount; i++) {
					AddUpgradeItem pageItem = itemObjs[i].GetComponent<AddUpgradeItem>();
					if (heroesCopy.Contains(pageItem.heroInfo)) {
						pageItem.btnMode = ItemBtnMode.HighLight;
					}
					else {
						pageItem.btnMode = ItemBtnMode.DarkLight;
					}
				}
			}
			// During the guide the highlight moves from the first item to the right button instead
			// of just showing it.
			if(NEWER.guideStep == NEWER.LEVEL2_UPGRADE && playerLevel == 2){
				NEWER.RecoverNewer(itemObjs[0]);
				NEWER.MakeNewer(GameGUI.rightBtn.gameObject);
			}
			else{
				NGUITools.SetActive(GameGUI.rightBtn.gameObject, true);
			}
		}
	}
}
