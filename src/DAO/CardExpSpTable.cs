/*
 * Looks up a special card's exp and price by card id and caches each answer for the life of the
 * process.
 */
using Data;
using System.Collections.Generic;
namespace DAO{
	public class CardExpSpTable{
		static Dictionary<int, CardExpSpData> _dict = new Dictionary<int, CardExpSpData>();
		private CardExpSpTable(){

		}

		/// <summary>
		/// 特殊卡（经验材料卡、出售用卡）的经验与售价，普通卡为 null
		/// </summary>
		public static CardExpSpData GetCardData(int cardId){
			if (_dict.ContainsKey (cardId)) {
				return _dict[cardId];
			}
			// The id is a number, so the query has no quotes around it.
			string sql_str = "select * from cardexpsp where id = " + cardId;
			CardExpSpData data = null;
			using (Database db = new Database()) {
				SqliteDataReaderHelper helper = new SqliteDataReaderHelper(db.ExecuteQuery(sql_str));
				if(helper.Read()){
					data = new CardExpSpData();
					data.outputExp = helper.GetInt("outputExp");
					data.price = helper.GetInt("price");
				}
			}
			// A card with no row is cached as null, so later calls for it return null without a
			// query.
			_dict.Add(cardId, data);
			return data;
		}
	}
}
