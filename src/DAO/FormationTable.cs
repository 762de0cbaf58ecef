/*
 * Reads a formation's name, text and row layout, and caches each found row for the process. A
 * missing id logs a warning and returns null, and the next call queries again.
 */
using Data;
using System.Collections.Generic;
namespace DAO{
	public class FormationTable{
		static Dictionary<int, FormationData> _dict = new Dictionary<int, FormationData>();
		private FormationTable(){

		}

		/// <summary>
		/// 阵型：position 为 5 个位置各自所在的排，0 为前排
		/// </summary>
		public static FormationData GetOneFormation(int id){
			if (_dict.ContainsKey (id)) {
				return _dict[id];
			}
			string sql_str = "select * from formation where id = " + id;
			using (Database db = new Database()) {
				SqliteDataReaderHelper helper = new SqliteDataReaderHelper(db.ExecuteQuery(sql_str));
				if(helper.Read()){
					FormationData data = new FormationData();
					data.name = helper.GetString("name");
					data.information = helper.GetString("information");
					// The column is a comma list, one row per position. For example, "0,1,0,1,1"
					// gives [0,1,0,1,1]. A value that is not a number makes int.Parse throw.
					string[] position = helper.GetString("position").Split(',');
					data.position = new int[position.Length];
					for (int i = 0; i < position.Length; i++) {
						data.position[i] = int.Parse(position[i]);
					}
					_dict.Add(id, data);
					return data;
				}
			}
			Log_QL.Warn("formation invalid. " + id);
			return null;
		}
	}
}
