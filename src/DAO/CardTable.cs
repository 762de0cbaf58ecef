/*
 * Reads card templates from the card table, and every row read is cached by its id through
 * readFromHelper. A lookup by id checks the cache first. The lookup by quality and type, and
 * GetNewId, always query the database, but their rows still fill the id cache. Missing cards log a
 * warning and return null, or 0 from GetNewId.
 */
using Data;
using System.Collections.Generic;
namespace DAO{
	public class CardTable{
		static Dictionary<int, CardData> _dict = new Dictionary<int, CardData>();
		private CardTable(){

		}

		public static CardData GetCardData(int id){
			if (_dict.ContainsKey (id)) {
				return _dict[id];
			}
			string sql_str = "select * from card where id = " + id;
			return GetOneCardData(sql_str);
		}

		/// <summary>
		/// 某品质下该类卡牌的 1 级模板
		/// </summary>
		public static CardData GetCardData(int quality, int typeNumber){
			// Ordering by level and taking one row gives the lowest level of that type and
			// quality.
			string sql_str = "select * from card where quality = " + quality + " and typeNumber = " + typeNumber + " order by level limit 1";
			return GetOneCardData(sql_str);
		}

		/// <summary>
		/// 与 cardId 同类、指定品质与等级的卡牌模板 id，没有时为 0
		/// </summary>
		public static int GetNewId(int cardId, int quality, int level){
			// The subquery finds the type of cardId, so the result is the same card type at the
			// new quality and level.
			string sql_str = "select id from card where typeNumber = (select typeNumber from card where id = " + cardId + ") and quality = " + quality + " and level = " + level;
			using (Database db = new Database()) {
				SqliteDataReaderHelper helper = new SqliteDataReaderHelper(db.ExecuteQuery(sql_str));
				if(helper.Read()){
					return helper.GetInt("id");
				}
			}
			Log_QL.Warn("card not found. " + cardId + ", " + quality + ", " + level);
			return 0;
		}

		static CardData GetOneCardData(string sql_str){
			using (Database db = new Database()) {
				SqliteDataReaderHelper helper = new SqliteDataReaderHelper(db.ExecuteQuery(sql_str));
				if(helper.Read()){
					return readFromHelper(helper);
				}
			}
			// The whole query is logged, since both lookups share this path.
			Log_QL.Warn("card not found. " + sql_str);
			return null;
		}

		static CardData readFromHelper(SqliteDataReaderHelper helper){
			CardData data = new CardData();
			data.id = helper.GetInt("id");
			data.name = helper.GetString("name");
			data.typeNumber = helper.GetInt("typeNumber");
			data.quality = helper.GetInt("quality");
			data.qualityMax = helper.GetInt("qualityMax");
			data.level = helper.GetInt("level");
			data.upgradeId = helper.GetInt("upgradeId");
			data.job = helper.GetInt("job");
			data.isBoss = helper.GetInt("isBoss");
			data.sortId = helper.GetInt("sortId");
			data.atk = helper.GetInt("atk");
			data.def = helper.GetInt("def");
			data.hp = helper.GetInt("hp");
			data.governing = helper.GetInt("governing");
			data.initialStar = helper.GetInt("initialStar");
			data.runeCount = helper.GetInt("runeCount");
			data.skill = helper.GetInt("skill");
			data.normalSkillId = helper.GetInt("normalSkillId");
			data.bigImg = helper.GetString("bigImg");
			data.headImg = helper.GetString("headImg");
			data.fightImg = helper.GetInt("fightImg");
			data.baseBehind = helper.GetString("baseBehind");
			data.baseFront = helper.GetString("baseFront");
			data.horizontal = helper.GetInt("horizontal");
			data.vertical = helper.GetInt("vertical");
			data.special = helper.GetString("special");
			// The type lookup can return a card already cached by id, so adding it again without
			// this check would throw.
			if (!_dict.ContainsKey(data.id)) {
				_dict.Add(data.id, data);
			}
			return data;
		}
	}
}
