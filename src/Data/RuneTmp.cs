/*
 * A rune template's fixed stats, with lookups for its quality frame sprite and its stat name.
 */
namespace Data
{
	public class RuneTmp
	{
		static readonly string[] shuxingStrs = new string[] { "攻击力", "防御力", "生命力", "命中", "闪避", "暴击", "韧性", "技能星" };

		public string name;
		public RuneType type;
		public int quality;
		public int level;
		public int exp;
		public int outputExp;
		public int runeValue;
		public int upgradeId;
		public string img;
		public int sellPrice;
		public int flagmentCount;

		/// <summary>
		/// 品质框：0 头像框，1 材料（碎片）框，2 列表项框（列表项的符文图标用头像框）
		/// </summary>
		public string getQualityKuang(int type = 0)
		{
			// Quality 4 uses the frame of quality 5: quality 4 with type 1 gives materialFrame_5.
			int q = quality == 4 ? 5 : quality;
			if (type == 1) {
				return "materialFrame_" + q;
			}
			return "HeadFrame_" + q;
		}

		public string GetShuxingStr()
		{
			// The type's int value indexes shuxingStrs, which has eight entries.
			return shuxingStrs[(int)type];
		}
	}
}
