/*
 * Scroll page listing every hero except those already picked into
 * SingleUpgradePage.heroes2BeEaten, twenty items per page. During the level-2 upgrade guide,
 * ShowPageInfo reparents the mount point under the guide GUI; otherwise it goes under the common
 * GUI. It then clears heroes2BeEaten before the base show. A row click stores the hero on
 * SingleUpgradePage and switches to that page. An icon click opens the hero info page with a
 * return message that leads back here.
 */
using UnityEngine;
using System.Collections.Generic;


public class UpgradePage : ScrollPage {
	private List<HeroInfo> grossItems;
	
	protected override void InitializeVariables () {
		base.InitializeVariables ();

		itemPrefab = Resources.Load ("PageItems/upgradeItem") as GameObject;
		grossItems = new List<HeroInfo>();
		leftFunc = "ToMainPage";
		title = "shengji";
	}

	public override float ShowPageInfo () {
		if (NEWER.guideStep == NEWER.LEVEL2_UPGRADE && playerLevel == 2) {
			mountPt.transform.parent = newerGUIObj.GetComponent<Transform> ();
			Vector3 v3 = mountPt.transform.localPosition;
			// Reparenting keeps the world position, so in the guide case only z is forced to -150.
			// In the other case the mount point is centred on the common GUI.
			v3.z = -150;
			mountPt.transform.localPosition = v3;
		} else {
			mountPt.transform.parent = GameGUI.commonObj.GetComponent<Transform> ();
			mountPt.transform.localPosition = Vector3.zero;
		}
		
		SingleUpgradePage.heroes2BeEaten.Clear ();		
		return base.ShowPageInfo ();
	}
	
	public override float HidePageInfo () {
		// Cleared on hide because GetData appends to the list without clearing it first.
		grossItems.Clear ();
		
		return base.HidePageInfo ();
	}

	protected override void GetData () {
		ScrollPage.noOfItemsPerPage = 20;
		ScrollPage.noOfItemsPerScreen = 5f;

		HeroInfo[] heroesInfo = GlobalInfo.heroesInfo;

		// i holds the array length and j is the index, so every hero is copied in array order.
		for (int i = heroesInfo.Length, j = 0; j < i; j++) {
			grossItems.Add (heroesInfo[j]);
		}
		
		// Comparison is by reference, so only the exact HeroInfo instances in heroes2BeEaten are
		// removed.
		for (int i = 0; i < SingleUpgradePage.heroes2BeEaten.Count; i++) {
			for (int j = 0; j < grossItems.Count; j++) {
				if (grossItems[j] == SingleUpgradePage.heroes2BeEaten[i]) {
					grossItems.RemoveAt (j);
				}
			}
		}

		totalItemsCount = grossItems.Count;
	}
	
	protected override void ShowItemsInfo (int itemIndex, int infoIndex) {
		UpgradeItem upgradeItem   = itemObjs[itemIndex].GetComponent<UpgradeItem> ();
		UIButtonMessage btnMessage = upgradeItem.GetComponent<UIButtonMessage> ();
		btnMessage.functionName = "OnItemClick";
		btnMessage.target = gameObject;
		btnMessage.trigger = UIButtonMessage.Trigger.OnClick;

		// infoIndex must be below totalItemsCount, which GetData set from this same list.
		upgradeItem.heroInfo = grossItems[infoIndex];
	}

	private void OnIconClicked (GameObject go) {
		if (ScrollPage.itemFuncNotResponsable) {return;}

		HeadIcon icon = go.GetComponent<HeadIcon>();
		HeroInfoPage.instance.hero2Show = icon.heroInfo;
		HeroInfoPage.instance.returnMessage = "ToUpgradePage";
		GameGUI.instance.SendMessage ("ToSingleHeroPage");	
	}
	
	private void OnItemClick (GameObject go) {
		if (ScrollPage.itemFuncNotResponsable) {return;}

		UpgradeItem item = go.GetComponent<UpgradeItem> ();
		SingleUpgradePage.hero2BeUpgraded = item.heroInfo;
		
		GameGUI.instance.SendMessage ("ToSingleUpgradePage");
	}
	
}
