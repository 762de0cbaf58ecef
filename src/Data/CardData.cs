/*
 * Holds one card template row; CheckSpecial splits the comma-separated special text and compares
 * each piece with the enum's number written as text.
 */
namespace Data
{
	public class CardData
	{
		public enum QUALITY
		{
			R = 3,
			SR = 4,
			SSR = 5,
			UR = 6,
		}

		/// <summary>
		/// special 字段里的编号（逗号分隔）：3 不能强化，4 不能升级
		/// </summary>
		public enum SPECIAL
		{
			CANT_DISPOSE = 1,
		}

		public int id;
		public string name;
		public int typeNumber;
		public int quality;
		public int qualityMax;
		public int level;
		public int upgradeId;
		public int job;
		public int isBoss;
		public int sortId;
		public int atk;
		public int def;
		public int hp;
		public int governing;
		public int initialStar;
		public int runeCount;
		public int skill;
		public int normalSkillId;
		public string bigImg;
		public string headImg;
		public int fightImg;
		public string baseBehind;
		public string baseFront;
		public int horizontal;
		public int vertical;
		public string special;

		public bool CheckSpecial(SPECIAL sp)
		{
			// Example: special "1,4" checked for CANT_DISPOSE compares "1" and "4" with "1" and
			// returns true; the match is exact text, so " 1" with a space would not count.
			string[] specials = special.Split(',');
			for (int i = 0; i < specials.Length; i++) {
				if (specials[i] == ((int)sp).ToString()) {
					return true;
				}
			}
			return false;
		}
	}
}
