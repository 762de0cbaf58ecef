/*
 * Looks up a fragment id's card and required count, caching found rows for the life of the
 * process. A missing row logs a warning and returns null without caching, so CardFragmentInfo's
 * constructor fails on it.
 */
using System.Collections.Generic;
namespace DAO{
	public class CardFragmentListTable{
		static Dictionary<int, CardFragmentData> _dict = new Dictionary<int, CardFragmentData>();
		private CardFragmentListTable(){

		}

		public static CardFragmentData GetCardData(int cardFragmentId){
			if (_dict.ContainsKey (cardFragmentId)) {
				return _dict[cardFragmentId];
			}
			string sql_str = "select * from cardfragment where cardFragmentId = " + cardFragmentId;
			using (Database db = new Database()) {
				SqliteDataReaderHelper helper = new SqliteDataReaderHelper(db.ExecuteQuery(sql_str));
				if(helper.Read()){
					CardFragmentData data = new CardFragmentData();
					// The id is taken from the argument, not read from the row.
					data.cardFragmentId = cardFragmentId;
					data.cardId = helper.GetInt("cardId");
					data.fragmentCount = helper.GetInt("fragmentCount");
					_dict.Add(cardFragmentId, data);
					return data;
				}
			}
			Log_QL.Warn("card fragment invalid. " + cardFragmentId);
			return null;
		}
	}
}
