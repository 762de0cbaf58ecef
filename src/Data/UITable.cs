using UnityEngine;

namespace Data
{
	public struct BuyMoneyData
	{
		public int buyCount;
		public int goldAmount;
		public int money;
	}

	/// <summary>
	/// As with any struct, a default RechargeData has zero amounts and a null productId.
	/// </summary>
	public struct RechargeData
	{
		public int rechargeAmount;
		public int gold;
		public string productId;
	}

	/// <summary>
	/// 目标范围
	/// </summary>
	public enum TARGET_RANGE
	{
		//单体
		NORMAL = 0,
		//敌方正面一格，敌方反面一格
		WAY = 1,
		//敌方反面一格
		BACKWAY = 2,
		//敌方正面一格
		FRONT = 3,
		//敌方正面最近的一个
		BACK = 4,
		//敌方反面随机一个
		BACK_RAND1 = 5,
		//敌方反面随机两个
		BACK_RAND2 = 6,
		//敌方整列
		ALL = 7,
		//敌方随机整列
		ALL_RAND = 8,
		//敌方整列前三个随机一个
		ALL_RAND2 = 9,
		//敌方随机三个
		ALL_RAND3 = 10,
		//己方正面一格，己方反面一格
		OUR_WAY = 11,
		//己方一排（整队）
		OUR_ROW = 12,
		//己方整列
		OUR_ALL = 13,
		//自己
		SELF = 14,
	}
}
