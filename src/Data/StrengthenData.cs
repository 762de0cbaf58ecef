/*
 * Plain record that StrengthenTable fills column by column from one row.
 */
namespace Data
{
	public class StrengthenData
	{
		public int cardLevel;
		public int gameMoney;
		public int stoneCount;
		public int perAdd;
		public int absAdd;
		public int decomCount;
	}
}
