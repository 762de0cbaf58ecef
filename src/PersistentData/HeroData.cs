using GameNetwork;

namespace PersistentData
{
	/// <summary>
	/// 玩家持有的一张卡牌
	/// </summary>
	public class HeroData
	{
		public int heroId;
		public int heroDataId;
		public int exp;
		/// <summary>
		/// 强化等级：0 攻击 1 防御 2 生命（同 StrType）
		/// </summary>
		public int[] strLevels = new int[3];
		/// <summary>
		/// 各符文位上的符文 uid，0 为空；前 5 个为精魄位，第 6 个为龙鳞位
		/// </summary>
		public int[] runes = new int[6];
		public int topoCount;

		public HeroData()
		{
		}

		public HeroData(CardInfo card)
		{
			heroId = card.uid;
			heroDataId = card.cardId;
			exp = card.exp;
			strLevels = new int[] { card.strType0_lv, card.strType1_lv, card.strType2_lv };
			runes = new int[] { card.position1, card.position2, card.position3, card.position4, card.position5, card.position6 };
			topoCount = card.tupoCount;
		}
	}
}
