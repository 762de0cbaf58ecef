/*
 * Scroll page listing the heroes that can still be strengthened, filtered from the global hero
 * list. GetData builds grossItems and the item count, and ShowItemsInfo fills each visible row
 * from that list. Clicking a row stores the hero on HeroStrengthenPage and asks GameGUI to switch
 * to that page.
 */
using UnityEngine;
using System.Collections.Generic;


public class StrengthenListPage : ScrollPage {
	private HeroInfo[] heroesInfo;
	private List<HeroInfo> grossItems = new List<HeroInfo>();

	protected override void InitializeVariables () {
		base.InitializeVariables ();

		leftFunc = "ToStrengthenPage";
		title = "wujiangqianghua";

		itemPrefab = Resources.Load ("PageItems/heroStrSelectItem") as GameObject;
	}

	protected override void GetData () {
		this.grossItems.Clear ();
		ScrollPage.noOfItemsPerScreen = 5f;
		
		heroesInfo = GlobalInfo.heroesInfo;

		for (int i = 0, end = heroesInfo.Length; i < end; i++) {
			bool special = false;
			// A hero is excluded if its comma-separated special field has an entry exactly equal
			// to "3": "1,3" matches, but "13" does not.
			string[] specialArr = heroesInfo[i].special.Split (',');
			for (int j = 0; j < specialArr.Length; j++) {
				if (specialArr[j] == "3") {
					special = true;
					break;
				}
			}

			// Heroes of quality 0 and heroes whose strengthening level is full are also dropped.
			if ((heroesInfo[i].quality)==0||heroesInfo[i].strLevelIsFull||special) continue;
			this.grossItems.Add (heroesInfo[i]);
		}

		// The count comes from the filtered list, so infoIndex values passed to ShowItemsInfo
		// index grossItems.
		totalItemsCount = this.grossItems.Count;
	}

	private void ForNewer () {
		NEWER.MakeNewer (itemObjs[0]);
		Object.DestroyImmediate (itemObjs [0].GetComponent<LSDraggableItem> ());
		
		gameGUI.ShowGuideArrowAt (itemObjs [0], 40);
	}

	public override float HidePageInfo () {
		return base.HidePageInfo ();
	}

	protected override void ShowItemsInfo (int itemIndex, int infoIndex) {
		HeroStrSelectItem item =  itemObjs [itemIndex].GetComponent<HeroStrSelectItem> (); 
		
		HeroInfo heroInfo = grossItems [infoIndex];
		
		item.headIcon.heroInfo = heroInfo;
		item.atkStrLabel.text = heroInfo.atkStrLevel.ToString ();
		item.defStrLabel.text = heroInfo.defStrLevel.ToString ();
		item.hpStrLabel.text  = heroInfo.hpStrLevel.ToString ();
		item.nameLabel.text   = heroInfo.name;

		item.heroInfo = heroInfo;

		// A UIButtonMessage is added each time a row is filled, routing the row's clicks to
		// OnItemClicked on this page.
		UIButtonMessage message = itemObjs [itemIndex].AddComponent<UIButtonMessage> ();
		message.target = this.gameObject;
		message.functionName = "OnItemClicked";
	}
	
	private void OnItemClicked (GameObject go) {
		// Clicks are ignored while ScrollPage marks item functions as unresponsive.
		if (ScrollPage.itemFuncNotResponsable) {return;}

		HeroStrengthenPage.hero2Strengthen = go.GetComponent<HeroStrSelectItem> ().heroInfo;
		GameGUI.instance.SendMessage ("ToHeroStrengthenPage");
	}
}
