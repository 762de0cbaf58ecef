/*
 * Lists the sections returned by GetSectionInfoes(2) in a scroll page and opens a section's levels
 * when the player's level allows. GetData loads sectionDatas and marks the page as advanced mode,
 * ShowItemsInfo fills each item from it, and ShowPageInfo turns headUpSectionId into
 * headUpItemIndex. A click stores selectedSectionId and sends ToLevelPage, and the right button
 * goes back to the normal section page.
 */
using UnityEngine;
using Data;

public class AdvSectionPage : ScrollPage
{
	/// <summary>
	/// Filled by GetData; ShowItemsInfo reads it by infoIndex and ShowPageInfo searches it.
	/// </summary>
	private static SectionData[] sectionDatas;
	/// <summary>
	/// At -1 no section id is expected to match, so headUpItemIndex keeps the value
	/// base.ShowPageInfo left.
	/// </summary>
	public static int headUpSectionId = -1;
	public static int selectedSectionId;

	public AdvSectionPage() : base()
	{
	}

	protected override void InitializeVariables()
	{
		base.InitializeVariables();
		itemPrefab = Resources.Load("PageItems/advSectionItem") as GameObject;
		leftFunc = "ToMainPage";
		rightFunc = "ToSectionPage";
		title = "fuben";
		LevelItem.isAdvancedLevel = true;
	}

	public override float ShowPageInfo()
	{
		GameGUI.isAdvSectionPage = true;
		LevelItem.isAdvancedLevel = true;
		gameGUI.titleIcon.spriteName = "title_jingyingfuben";
		rightBtnText = "putong";
		gameGUI.titleIcon.MakePixelPerfect();
		base.ShowPageInfo();
		// The first section with a matching id sets the index.
		for (int i = 0; i < sectionDatas.Length; i++) {
			if (headUpSectionId == sectionDatas[i].sectionId) {
				headUpItemIndex = i;
				break;
			}
		}
		NS_ShowPageInfo();
		GameGUI.rightBtn.GetComponent<UIButtonMessage>().target = this.gameObject;
		// A fixed 0.4 is returned in place of base's show time.
		return 0.4f;
	}

	void ForNewer()
	{
		if(NEWER.guideStep == NEWER.LEVEL1_FUBEN && playerLevel == 1){
			DestroyImmediate(itemObjs[0].GetComponent<LSDraggableItem>());
			NEWER.MakeNewer(itemObjs[0]);
		}
		NS_ForNewer();
	}

	protected override void GetData()
	{
		GameGUI.rightBtn.target = this.gameObject;
		noOfItemsPerPage = 20;
		noOfItemsPerScreen = 5f;
		SectionLevelItemUtil.isAdvancedMode = true;
		rightBtnText = "putong";
		title = "fuben";
		sectionDatas = GameManager.instance.GetSectionInfoes(2);
		totalItemsCount = sectionDatas.Length;
		rightBtnSprite.MakePixelPerfect();
	}

	protected override void ShowItemsInfo(int itemIndex, int infoIndex)
	{
		SectionItem item = itemObjs[itemIndex].GetComponent<SectionItem>();
		item.itemInfo.label.text = sectionDatas[infoIndex].sectionName;
		item.itemInfo.sectionId = sectionDatas[infoIndex].sectionId;
		if (GameManager.instance.IsNewSection(sectionDatas[infoIndex])) {
			item.itemInfo.newClearSprite.spriteName = "new2";
			item.itemInfo.newClearSprite.transform.parent.GetComponent<Animation>().Play("newLabelScale");
		}
		else {
			item.itemInfo.newClearSprite.spriteName = "clear";
			item.itemInfo.newClearSprite.color = Color.green;
		}
		// The level requirement is hidden once the player reaches it, but levelR is still stored
		// for the check in OnItemClicked.
		if (sectionDatas[infoIndex].levelLimit <= GameManager.instance.playerManager.playerData.level) {
			item.HideLevelRInfo();
		}
		item.levelR = sectionDatas[infoIndex].levelLimit;
		UIButtonMessage btn = itemObjs[itemIndex].AddComponent<UIButtonMessage>();
		btn.target = gameObject;
		btn.functionName = "OnItemClicked";
	}

	void OnItemClicked(GameObject go)
	{
		if (itemFuncNotResponsable) {
			return;
		}
		SectionItem item = go.GetComponent<SectionItem>();
		// With levelR 10 and player level 8, the player gets the restriction message and stays on
		// this page.
		if (item.levelR > GameManager.instance.playerManager.playerData.level) {
			FeedBack(string.Format(StringResource.SECTION_RESTRICTED_AT_LEVEL, item.levelR));
			return;
		}
		selectedSectionId = item.itemInfo.sectionId;
		GameGUI.instance.SendMessage("ToLevelPage");
	}
	public override float HidePageInfo()
	{
		if(NEWER.guideStep == NEWER.LEVEL1_FUBEN && playerLevel == 1){
			NEWER.RecoverNewer(itemObjs[0]);
		}
		NS_HidePageInfo();
		// Adds 0.1 to base's hide time.
		return base.HidePageInfo() + 0.1f;
	}

	void ToSectionPage()
	{
		GameGUI.instance.SendMessage("ToSectionPage");
	}
}
