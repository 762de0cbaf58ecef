/*
 * Plain level row; GameManager picks wave1Id, wave2Id or wave3Id by wave index and treats
 * difficult 2 as elite.
 */
namespace Data
{
	public class LevelData
	{
		public int levelId;
		public string name;
		public int sectionId;
		public int energy;
		public int levelLimit;
		public int wave1Id;
		public int wave2Id;
		public int wave3Id;
		public int numberLimit;
		public int refreshCycle;
		public string refreshTime;
		public int expReward;
		public int moneyReward;
		public string img;
		public int bossId;
		public int difficult;
	}
}
