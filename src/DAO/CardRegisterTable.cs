/*
 * Returns the registration rows of one quality, ordered by row, with no cache, so every call opens
 * the database. CardRegistManager.GetQualityData uses the array's length to pad its rows. A
 * quality with no rows gives an empty array.
 */
using Data;
using System.Collections.Generic;
namespace DAO{
	public class CardRegisterTable{
		private CardRegisterTable(){

		}

		/// <summary>
		/// 武将录某品质的各行，按行号排列
		/// </summary>
		public static CardRegisterData[] GetCardRegister(int quality){
			List<CardRegisterData> list = new List<CardRegisterData>();
			// The order by row makes index i hold row i + 1, as long as the rows are numbered 1..n
			// without gaps.
			string sql_str = "select * from cardregister where quality = " + quality + " order by row";
			using (Database db = new Database()) {
				SqliteDataReaderHelper helper = new SqliteDataReaderHelper(db.ExecuteQuery(sql_str));
				while(helper.Read()){
					CardRegisterData data = new CardRegisterData();
					data.typeNumber1 = helper.GetInt("typeNumber1");
					data.typeNumber2 = helper.GetInt("typeNumber2");
					data.typeNumber3 = helper.GetInt("typeNumber3");
					data.itemKind = helper.GetInt("itemKind");
					data.itemId = helper.GetInt("itemId");
					list.Add(data);
				}
			}
			return list.ToArray();
		}
	}
}
