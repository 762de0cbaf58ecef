namespace Data
{
	public class RuneData
	{
		public int uid;
		public int runeId;
		public int runeExp;
		public int isLock;
		public int bagPostion;//表示在背包里的位置 1 右上 2 右中 3 右下
		public RuneTmp runeTmp;

		/// <summary>
		/// 作为升级材料被吃掉时提供的经验：模板的基础经验加上已积累的经验
		/// </summary>
		public int outputExp
		{
			get { return runeTmp.outputExp + runeExp; }
		}
	}
}
