/*
 * Scroll page for choosing a hero to upgrade, with team heroes first and then the others. Heroes
 * already in SingleUpgradePage.heroes2BeEaten are excluded. During the level-2 upgrade guide it
 * counts only one item. Half a second after showing, it raises the guide girl with a hint and
 * arranges for a black-mask click to hand the first row to NEWER.MakeNewer; hiding the page
 * reverts that row. Rows at max level get a dark style with a full label, and clicks on them or
 * their icons do nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class UpgradeSelectPage : ScrollPage {
	private List<HeroInfo> grossItems;
	
	protected override void InitializeVariables () {
		base.InitializeVariables ();

		itemPrefab = Resources.Load ("PageItems/upgradeItem") as GameObject;
		grossItems = new List<HeroInfo>();
		leftFunc = "ToMainPage";
		title = "shengji";
		ScrollPage.showHeroCount = true;
	}

	public override float ShowPageInfo () {
		if (NEWER.guideStep == NEWER.LEVEL2_UPGRADE && playerLevel == 2) {
			// ForNewer runs 0.5 s later, after base.ShowPageInfo has returned.
			Invoke ("ForNewer", 0.5f);
		}
		
		SingleUpgradePage.heroes2BeEaten.Clear ();		
		return base.ShowPageInfo ();
	}

	private void ForNewer () {
		gameGUI.SetGuideGirlActive (true);
		gameGUI.guideGirlOffset = gameGUI.guideGirlInitOffset;
		guidingInfoText = StringResource.SELECT_HERO_T0_BE_UPGRADED;
		// When this callback is invoked, SetBlackMaskMsg points blackMaskFunc at
		// OnBlackMaskClicked.
		guidingInfoOverCallBack = SetBlackMaskMsg;
	}
	
	private void SetBlackMaskMsg () {
		blackMaskFunc = "OnBlackMaskClicked";
	}
	
	private void OnBlackMaskClicked () {
		// Returns on an empty list. Otherwise the first row's info-on-click is switched off and
		// the drag components are removed from the row and its icon before the row is passed to
		// NEWER.MakeNewer.
		if (itemObjs.Count == 0) {return;}
		UpgradeItem grid = itemObjs[0].GetComponent<UpgradeItem> ();
		grid.headIcon.click2ShowInfo = false;
		
		Object.DestroyImmediate (grid.GetComponent<LSDraggableItem> ());
		Object.DestroyImmediate (grid.headIcon.GetComponent<LSDraggableItem> ());
		
		NEWER.MakeNewer (itemObjs[0]);
	}

	public override float HidePageInfo () {
		if (NEWER.guideStep == NEWER.LEVEL2_UPGRADE && playerLevel == 2) {
			// Reverts the MakeNewer call on the first row, under the same guide condition used
			// when showing.
			NEWER.RecoverNewer (itemObjs[0]);
		}
		
		grossItems.Clear ();
		NGUITools.SetActive (countInfoLabel.gameObject, false);
		
		return base.HidePageInfo ();
	}

	protected override void GetData () {
		ScrollPage.noOfItemsPerPage = 20;
		ScrollPage.noOfItemsPerScreen = 5f;

		HeroInfo[] heroesInfo = GlobalInfo.heroesInfo;

		for (int i = heroesInfo.Length, j = 0; j < i; j++) {
			// Heroes whose special list has an entry exactly "4" are skipped, and so are team
			// heroes here; the team is put back at the front below.
			string[] specials = heroesInfo[j].special.Split (',');
			bool special = false;
			for (int q = 0; q < specials.Length; q++) {
				if (specials [q] == "4") {
					special = true;
					break;
				}
			}
			if (PersistentData.GameDataManager.IsTeamHero (heroesInfo[j]) || special)
				continue;
				
			grossItems.Add (heroesInfo[j]);
		}

		Log_QL.Debug (grossItems.Count);
		
		// Inserting from the last team member to the first, each at index 0, keeps team order: for
		// team [A, B, C], C then B then A are inserted, giving A, B, C followed by the rest.
		HeroInfo[] team = GlobalInfo.myTeamArrNoNull;

		for (int i = team.Length - 1; i >= 0 ; i--) {
			grossItems.Insert (0, team[i]);
		}

		Log_QL.Debug (grossItems.Count);
		
		// Removal compares references, as in the upgrade list page.
		for (int i = 0; i < SingleUpgradePage.heroes2BeEaten.Count; i++) {
			for (int j = 0; j < grossItems.Count; j++) {
				if (grossItems[j] == SingleUpgradePage.heroes2BeEaten[i]) {
					grossItems.RemoveAt (j);
				}
			}
		}

		totalItemsCount = grossItems.Count;
		
		// In the guide only one item is counted, whatever the list holds.
		if (NEWER.guideStep == NEWER.LEVEL2_UPGRADE && playerLevel == 2) {
			totalItemsCount = 1;
		}
		
		// The sort reorders the list but not the count, so CompareHero decides the final order.
		grossItems.Sort (CompareHero);
	}
	
	/// <summary>
	/// Team heroes, matched by heroId, sort before all others and among themselves by slot index.
	/// Two non-team heroes, or a null team, fall back to cardData.sortId. For example, x in slot 2
	/// and y in slot 0 gives 2 - 0 = 2, so y comes first.
	/// </summary>
	private int CompareHero (HeroInfo x, HeroInfo y) {
		HeroInfo[] teams = GameManager.instance.GetTeamInfo ();
        if (teams != null)
        {
            int xIndex = -1;
            int yIndex = -1;

            for (int i = 0; i < teams.Length; i++)
            {
                if (teams[i] == null)
                    continue;

                if (teams[i].heroId == x.heroId)
                    xIndex = i;

                if (teams[i].heroId == y.heroId)
                    yIndex = i;
            }

            if (xIndex >= 0 && yIndex >= 0)
            {
                return xIndex - yIndex;
            }
            else if (xIndex >= 0 && yIndex < 0)
            {
                return -1;
            }
            else if (xIndex < 0 && yIndex >= 0)
            {
                return 1;
            }
        }
        return x.cardData.sortId - y.cardData.sortId;
	}
	
	protected override void ShowItemsInfo (int itemIndex, int infoIndex) {
		UpgradeItem upgradeItem   = itemObjs[itemIndex].GetComponent<UpgradeItem> ();
		UIButtonMessage btnMessage = upgradeItem.GetComponent<UIButtonMessage> ();
		btnMessage.functionName = "OnItemClick";
		btnMessage.target = gameObject;
		btnMessage.trigger = UIButtonMessage.Trigger.OnClick;

		upgradeItem.heroInfo = grossItems[infoIndex];
		
		// A max-level row gets the DarkLight style, the full label and a yellow level label; other
		// rows hide the full label.
		if (upgradeItem.heroInfo.isMaxLevel) {
			upgradeItem.btnMode = ItemBtnMode.DarkLight;
			NGUITools.SetActive (upgradeItem.levelFullLabel.gameObject, true);
			upgradeItem.headIcon.levelLabel.color = Color.yellow;
			
		} else {
			NGUITools.SetActive (upgradeItem.levelFullLabel.gameObject, false);
		}
	}

	private void OnIconClicked (GameObject go) {
		if (ScrollPage.itemFuncNotResponsable) {return;}

		HeadIcon icon = go.GetComponent<HeadIcon>();
		// A hero at its quality's max level ignores icon clicks, as its row does in OnItemClick.
		if (icon.heroInfo.level == GetQualityMaxLevel (icon.heroInfo.quality)) {return;}
		
		HeroInfoPage.instance.hero2Show = icon.heroInfo;
		HeroInfoPage.instance.returnMessage = "ToUpgradePage";
		GameGUI.instance.SendMessage ("ToSingleHeroPage");	
	}
	
	private void OnItemClick (GameObject go) {
		if (ScrollPage.itemFuncNotResponsable) {return;}

		UpgradeItem item = go.GetComponent<UpgradeItem> ();
		
		if (item.heroInfo.level == GetQualityMaxLevel (item.heroInfo.quality)) {return;}
		SingleUpgradePage.hero2BeUpgraded = item.heroInfo;
		GameGUI.instance.SendMessage ("ToSingleUpgradePage");
	}
}
