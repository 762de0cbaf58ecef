/*
 * Reads the exp row for a quality and level and caches it under a combined key. A missing row
 * returns null and is not cached, so each later call queries again.
 */
using Data;
using System.Collections.Generic;
namespace DAO{
	public class CardExpTable{
		static Dictionary<int, CardExpData> _dict = new Dictionary<int, CardExpData>();
		private CardExpTable(){

		}

		/// <summary>
		/// 某品质卡牌在某等级的经验数据，exp 为升到该等级所需的累计经验
		/// </summary>
		public static CardExpData GetCardData(int quality, int level){
			// Keys stay unique only while level is between 0 and 999. For example, quality 3 and
			// level 25 give 3025.
			int key = quality * 1000 + level;
			if (_dict.ContainsKey (key)) {
				return _dict[key];
			}
			string sql_str = "select * from cardexp where quality = " + quality + " and level = " + level;
			using (Database db = new Database()) {
				SqliteDataReaderHelper helper = new SqliteDataReaderHelper(db.ExecuteQuery(sql_str));
				if(helper.Read()){
					CardExpData data = new CardExpData();
					data.exp = helper.GetInt("exp");
					data.gameMoney = helper.GetInt("gameMoney");
					data.outputExp = helper.GetInt("outputExp");
					data.price = helper.GetInt("price");
					_dict.Add(key, data);
					return data;
				}
			}
			return null;
		}
	}
}
