/*
 * Loads one strengthen row by type and level and caches it in a static dictionary for the rest of
 * the run, so each found row hits the database once; a missing row is not cached and is queried
 * again on every call.
 */
using Data;
using System.Collections.Generic;
namespace DAO{
	public class StrengthenTable{
		static Dictionary<int, StrengthenData> _dict = new Dictionary<int, StrengthenData>();
		private StrengthenTable(){

		}

		/// <summary>
		/// 强化到 strLevel 级（strType 0 攻击 1 防御 2 生命）的条件与累计加成；没有该级时为 null
		/// </summary>
		public static StrengthenData GetStrengthenData(int strType, int strLevel){
			// Example: type 1, level 7 gives key 1007; keys stay distinct only while strLevel is
			// below 1000.
			int key = strType * 1000 + strLevel;
			if (_dict.ContainsKey (key)) {
				return _dict[key];
			}
			string sql_str = "select * from strengthen where strType = " + strType + " and strLevel = " + strLevel;
			using (Database db = new Database()) {
				SqliteDataReaderHelper helper = new SqliteDataReaderHelper(db.ExecuteQuery(sql_str));
				if(helper.Read()){
					StrengthenData data = new StrengthenData();
					data.cardLevel = helper.GetInt("cardLevel");
					data.gameMoney = helper.GetInt("gameMoney");
					data.stoneCount = helper.GetInt("stoneCount");
					data.perAdd = helper.GetInt("perAdd");
					data.absAdd = helper.GetInt("absAdd");
					data.decomCount = helper.GetInt("decomCount");
					_dict.Add(key, data);
					return data;
				}
			}
			return null;
		}
	}
}
