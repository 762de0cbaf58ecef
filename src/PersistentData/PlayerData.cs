/*
 * Plain record of one player's state that PlayerManager holds and replaces. formationData is a bit
 * mask of opened formations.
 */
namespace PersistentData
{
	public class PlayerData
	{
		public int playerId;
		public string playerName;
		public int firstCardId;
		public int level;
		public int exp;
		public int money;
		public int gold;
		public int governing;
		public int maxEnergy;
		public int currentEnergy;
		public int strStoneCount;
		public int curRuneShopType;
		public int runeFragmentCount;
		public int runeCount;
		/// <summary>
		/// Card bag capacity that HeroManager.isFull compares the held card count against.
		/// </summary>
		public int cardCount;
		public int friendCount;
		public int normalStageId;
		public int difficultStageId;
		public int hellStageId;
		public int openedCardFragmentId;
		public int formation;
		public long formationData;
		public int soulsCount;
		public int spiritStoneCount;
		public int friendPoint;
		public int vipLevel;
		public int zhandouli;
	}
}
