/*
 * Builds a WaveInfo from one wave row: each of five slots gets a HeroInfo from the card template
 * when its card id is non-zero, plus a friend flag, and the row's formation is attached; a missing
 * row logs a warning and returns null.
 */
using Data;
namespace DAO{
	public class WaveTable{
		private WaveTable(){

		}

		/// <summary>
		/// 一波敌人（waveId 即 levelinfo 的 waveId1..3）：card1..5 为各位置的卡牌 id（0 为空位），
		/// friend1..5 非 0 表示该位置是剧情中才登场的敌方援军
		/// </summary>
		public static WaveInfo GetWaveInfo(int waveId){
			string sql_str = "select * from wave where waveId = " + waveId;
			using (Database db = new Database()) {
				SqliteDataReaderHelper helper = new SqliteDataReaderHelper(db.ExecuteQuery(sql_str));
				if(helper.Read()){
					WaveInfo data = new WaveInfo();
					data.heroes = new HeroInfo[5];
					data.isEnermyFriend = new bool[5];
					for (int i = 0; i < 5; i++) {
						int cardId = helper.GetInt("card" + (i + 1));
						// A zero card id leaves that slot of heroes null.
						if (cardId != 0) {
							data.heroes[i] = new HeroInfo(CardTable.GetCardData(cardId));
						}
						data.isEnermyFriend[i] = helper.GetInt("friend" + (i + 1)) != 0;
					}
					data.formationData = FormationTable.GetOneFormation(helper.GetInt("formationId"));
					return data;
				}
			}
			Log_QL.Warn("wave invalid. " + waveId);
			return null;
		}
	}
}
