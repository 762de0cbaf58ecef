/*
 * Plain record of per-level player limits and rewards, all integers.
 */
namespace Data
{
	public class PlayerLevelData
	{
		public int level;
		public int exp;
		public int friendCount;
		public int energyReward;
		public int governing;
		public int formation;
		public int cardBag;
	}
}
