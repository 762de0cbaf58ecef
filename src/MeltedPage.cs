/*
 * Lists heroes that are unlocked, outside the team and have at least one strengthen level, and
 * returns their strengthen stones through the server. A click stores the hero and opens a
 * confirmation showing the stone total. The ok button, registered as okFunc, sends the request,
 * and MeltingOver applies the reply locally and refreshes the list. The page changes the static
 * firstItemOffset and restores it when hidden.
 */
using Data;
using DAO;
using GameNetwork;
using PersistentData;
using System.Collections.Generic;
using UnityEngine;

public class MeltedPage : ScrollPage
{
	/// <summary>
	/// Set by OnItemClicked and cleared after a successful reply, so OnOkBtn needs a click first.
	/// </summary>
	private HeroInfo hero2BeMelted;
	public UILabel stoneLabel;
	private List<HeroInfo> grossItems = new List<HeroInfo>();

	protected override void InitializeVariables()
	{
		base.InitializeVariables();
		itemPrefab = Resources.Load("PageItems/heroStrSelectItem") as GameObject;
		leftFunc = "ToStrengthenPage";
		title = "wujianghuilu";
	}

	protected override void GetData()
	{
		grossItems.Clear();
		// These ScrollPage values are static and shared. HidePageInfo resets only firstItemOffset,
		// to 144.
		ScrollPage.noOfItemsPerPage = 20;
		ScrollPage.noOfItemsPerScreen = 5f;
		ScrollPage.firstItemOffset = 110f;
		stoneLabel.text = GameManager.instance.playerManager.playerData.strStoneCount.ToString();
		base.okFunc = "OnOkBtn";
		HeroInfo[] heroesInfo = GlobalInfo.heroesInfo;
		int heroesCount = heroesInfo.Length;
		grossItems.Clear();
		for (int i = 0; i < heroesCount; i++)
		{
			HeroInfo heroInfo = heroesInfo[i];
			// For example, an unlocked, non-team hero with atkStrLevel 0, defStrLevel 2 and
			// hpStrLevel 0 is listed; a hero with all three at 0 is not.
			if (!GameDataManager.IsLocked(heroInfo) && !GameDataManager.IsTeamHero(heroInfo) && (heroInfo.atkStrLevel > 0 || heroInfo.defStrLevel > 0 || heroInfo.hpStrLevel > 0))
			{
				grossItems.Add(heroesInfo[i]);
			}
		}
		totalItemsCount = grossItems.Count;
		Log_QL.Warn(totalItemsCount);
	}

	protected override void ShowItemsInfo(int itemIndex, int infoIndex)
	{
		HeroStrSelectItem item = itemObjs[itemIndex].GetComponent<HeroStrSelectItem>();
		item.heroInfo = grossItems[infoIndex];
		UIButtonMessage btnMsg = itemObjs[itemIndex].AddComponent<UIButtonMessage>();
		btnMsg.target = base.gameObject;
		btnMsg.functionName = "OnItemClicked";
	}

	private void OnItemClicked(GameObject go)
	{
		if (!ScrollPage.itemFuncNotResponsable)
		{
			HeroInfo heroInfo = go.GetComponent<HeroStrSelectItem>().heroInfo;
			hero2BeMelted = heroInfo;
			int stoneCount = 0;
			// Sums StrengthenTable's decomCount for each stat whose level is above 0. This sum is
			// only shown; the server reply sets the stored stone count.
			if (heroInfo.atkStrLevel > 0)
			{
				stoneCount += StrengthenTable.GetStrengthenData((int)StrType.strTypeAtk, heroInfo.atkStrLevel).decomCount;
			}
			if (heroInfo.defStrLevel > 0)
			{
				stoneCount += StrengthenTable.GetStrengthenData((int)StrType.strTypeDef, heroInfo.defStrLevel).decomCount;
			}
			if (heroInfo.hpStrLevel > 0)
			{
				stoneCount += StrengthenTable.GetStrengthenData((int)StrType.strTypeHp, heroInfo.hpStrLevel).decomCount;
			}
			ModelDialog(string.Format(StringResource.TEXT_MELTED_STR, stoneCount));
		}
	}

	private void OnOkBtn()
	{
		Server.instance.Send(new CMCardUnStrengthen
		{
			cardUid = hero2BeMelted.heroId
		}, new EventReceiver(base.gameObject, "MeltingOver"));
	}

	private void MeltingOver(EventReceiver eventReceiver)
	{
		if (CheckMessage<SMCardUnStrengthen>(eventReceiver))
		{
			Log_QL.Debug("in melting over");
			HideModelDialog();
			SMCardUnStrengthen message = eventReceiver.message as SMCardUnStrengthen;
			// A nonzero errCode is shown as its raw number.
			if (message.errCode != 0)
			{
				FeedBack(message.errCode.ToString());
			}
			else
			{
				Log_QL.Debug("in melting later");
				// The hero is looked up again by the uid the server returned. If it is missing,
				// only a warning is logged, and the stone count still updates.
				HeroInfo heroInfo = GameManager.instance.heroManager.GetHeroInfo(message.cardUid);
				if (heroInfo == null)
				{
					Log_QL.Warn("Hero not found. " + message.cardUid);
				}
				else
				{
					heroInfo.Unstrengthen();
				}
				hero2BeMelted = null;
				GameManager.instance.playerManager.playerData.strStoneCount = message.stoneCount;
				stoneLabel.text = GameManager.instance.playerManager.playerData.strStoneCount.ToString();
				RefreshCurrPage();
			}
		}
	}

	public override float HidePageInfo()
	{
		ScrollPage.firstItemOffset = 144f;
		return base.HidePageInfo();
	}
}
