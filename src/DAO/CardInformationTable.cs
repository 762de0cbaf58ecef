/*
 * Looks up a card type's explanation, death line and four how-to-get texts by typeNumber. Found
 * rows are cached for the process. A missing row logs a warning and returns null, and the next
 * call queries again.
 */
using Data;
using System.Collections.Generic;
namespace DAO{
	public class CardInformationTable{
		static Dictionary<int, CardInformationData> _dict = new Dictionary<int, CardInformationData>();
		private CardInformationTable(){

		}

		public static CardInformationData GetCardInfomationData(int typeNumber){
			if (_dict.ContainsKey (typeNumber)) {
				return _dict[typeNumber];
			}
			// Keyed by typeNumber, so every quality and level of one card type shares one entry.
			string sql_str = "select * from cardinformation where typeNumber = " + typeNumber;
			using (Database db = new Database()) {
				SqliteDataReaderHelper helper = new SqliteDataReaderHelper(db.ExecuteQuery(sql_str));
				if(helper.Read()){
					CardInformationData data = new CardInformationData();
					data.explain = helper.GetString("explain");
					data.deathTalk = helper.GetString("deathTalk");
					data.getInfo_1 = helper.GetString("getInfo_1");
					data.getInfo_2 = helper.GetString("getInfo_2");
					data.getInfo_3 = helper.GetString("getInfo_3");
					data.getInfo_4 = helper.GetString("getInfo_4");
					_dict.Add(typeNumber, data);
					return data;
				}
			}
			Log_QL.Warn("card information invalid. " + typeNumber);
			return null;
		}
	}
}
