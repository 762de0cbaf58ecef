/*
 * A page that only sets its buttons on show, left to the main page and right to the rank page,
 * with zero show and hide times.
 */
using UnityEngine;

public class BattlePage : Page
{
	[System.Serializable]
	public class BattlePageInfo {
		public UISprite[] heroesImgs;
		public UILabel[] heroesLabels;
		public UILabel tylLabel, zdlLabel, sycsLabel, zglsLabel, dqjfLabel;
	}

	public BattlePage() : base()
	{
	}

	public BattlePage.BattlePageInfo pageInfo;

	public override float ShowPageInfo()
	{
		rightBtnText = "paihangbang";
		leftFunc = "ToMainPage";
		rightFunc = "ToRankPage";
		return 0f;
	}

	public override float HidePageInfo()
	{
		return 0f;
	}
}
