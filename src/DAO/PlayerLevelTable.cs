/*
 * Reads per-level player settings from the player table, caching each found row by level in a
 * static dictionary. The experience helpers treat a level's exp as the cumulative threshold for
 * reaching it, so the span of a level is the next level's exp minus its own.
 */
using Data;
namespace DAO{
	public class PlayerLevelTable{
		static System.Collections.Generic.Dictionary<int, PlayerLevelData> _dict = new System.Collections.Generic.Dictionary<int, PlayerLevelData>();
		public PlayerLevelTable(){

		}

		/// <summary>
		/// Only rows that exist are cached; a missing level logs a warning, returns null and is
		/// queried again next time.
		/// </summary>
		public static PlayerLevelData GetCardData(int level){
			if (_dict.ContainsKey (level)) {
				return _dict[level];
			}
			string sql_str = "select * from player where level = " + level;
			using (Database db = new Database()) {
				SqliteDataReaderHelper helper = new SqliteDataReaderHelper(db.ExecuteQuery(sql_str));
				if(helper.Read()){
					PlayerLevelData data = new PlayerLevelData();
					data.level = level;
					data.exp = helper.GetInt("exp");
					data.friendCount = helper.GetInt("friendCount");
					data.energyReward = helper.GetInt("energyReward");
					data.governing = helper.GetInt("governing");
					data.formation = helper.GetInt("formation");
					data.cardBag= helper.GetInt("cardBat");
					_dict.Add(level, data);
					return data;
				}
				Log_QL.Warn("player level invalid. "+level);
				return null;
			}
		}

		/// <summary>
		/// Level 1 or below uses level 2's exp as the span. Example: level 3 exp 100, level 4 exp
		/// 250 gives 150. No next row, as at the top level, gives 0.
		/// </summary>
		public static int GetCurLevelExp(int level){
			if (level <= 1) {
				PlayerLevelData data = GetCardData (2);
				if (data == null) {
					return 0;
				}
				return data.exp;
			} else {
				PlayerLevelData lastData = GetCardData (level);
				PlayerLevelData nextData = GetCardData (level + 1);
				if (nextData == null) {
					return 0;
				}
				return nextData.exp - lastData.exp;
			}
		}

		/// <summary>
		/// Example: level 3 exp 100, level 4 exp 250, curExp 175 gives (175 - 100) / 150 = 0.5. A
		/// missing next level or a zero span reports 1, a full bar.
		/// </summary>
		public static float GetExpPercent(int level, int curExp){
			if (level <= 1) {
				PlayerLevelData data = GetCardData (2);
				// For level 1 the start is taken as 0, so curExp is divided by level 2's threshold
				// directly.
				return curExp / (float)data.exp;
			} else {
				PlayerLevelData lastData = GetCardData (level);
				PlayerLevelData nextData = GetCardData (level + 1);
				if (nextData == null) {
					return 1;
				}
				int len = nextData.exp - lastData.exp;
				if (len == 0) {
					return 1;
				}
				return (curExp - lastData.exp) / (float)len;
			}
		}
	}

	
}
