/*
 * Reads a rune template by id, casting its stored type number to RuneType, and caches found rows
 * for the life of the process. A missing id logs a warning and returns null, and is queried again
 * on each later call.
 */
using Data;
using System.Collections.Generic;
namespace DAO{
	public class RuneTable{
		static Dictionary<int, RuneTmp> _dict = new Dictionary<int, RuneTmp>();
		private RuneTable(){

		}

		public static RuneTmp GetRuneTmp(int runeId){
			if (_dict.ContainsKey (runeId)) {
				return _dict[runeId];
			}
			string sql_str = "select * from rune where id = " + runeId;
			using (Database db = new Database()) {
				SqliteDataReaderHelper helper = new SqliteDataReaderHelper(db.ExecuteQuery(sql_str));
				if(helper.Read()){
					RuneTmp data = new RuneTmp();
					data.name = helper.GetString("name");
					// The cast does not check the number, so a value with no RuneType member is
					// kept as it is.
					data.type = (RuneType)helper.GetInt("type");
					data.quality = helper.GetInt("quality");
					data.level = helper.GetInt("level");
					data.exp = helper.GetInt("exp");
					data.outputExp = helper.GetInt("outputExp");
					data.runeValue = helper.GetInt("runeValue");
					data.upgradeId = helper.GetInt("upgradeId");
					data.img = helper.GetString("img");
					data.sellPrice = helper.GetInt("sellPrice");
					// The column is read as flagmentCount, under the same spelling as the field.
					data.flagmentCount = helper.GetInt("flagmentCount");
					_dict.Add(runeId, data);
					return data;
				}
			}
			Log_QL.Warn("rune invalid. " + runeId);
			return null;
		}
	}
}
