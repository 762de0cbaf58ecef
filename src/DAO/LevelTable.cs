/*
 * Loads level definitions from the levelinfo table for a section, filtered by the player's
 * progress, and maps each row to a LevelData in readFromHelper. Every row read by any query passes
 * through readFromHelper, which also stores it in the static _dict keyed by levelId. GetLevelData
 * checks that dictionary before querying, so levels already loaded by a section query are served
 * from memory. The list queries always hit the database and return rows ordered by levelId,
 * highest first.
 */
using Data;
using System.Collections.Generic;
namespace DAO{
	public class LevelTable{
		/// <summary>
		/// Cache shared by every query in this class, keyed by levelId; it only grows and is filled
		/// as a side effect of readFromHelper.
		/// </summary>
		static Dictionary<int, LevelData> _dict = new Dictionary<int, LevelData>();
		private LevelTable(){
			
		}
		public static LevelData[] GetLevelDatas(int sectionId, int passedLevelId)
		{
			// Raising the bound by one includes the next, not yet cleared level: with
			// passedLevelId 5 the filter is levelId <= 6. Rows with a nonzero isEvent are returned
			// whatever their levelId.
			passedLevelId++;
			string sql_str = "select * from levelinfo where sectionid = " + sectionId + " and (levelId <=" + passedLevelId + " or isEvent <> 0) order by levelId desc";
			Log_QL.Debug(sql_str);
			return GetLevelDatas(sql_str);
		}

		public static LevelData[] GetDifficultLevelDatas(int sectionId, int passedLevelId, int frontLevelId)
		{
			// With nothing cleared, only the lowest levelId in the section whose frontLevelId is
			// at most the given value is returned, so the player sees a single entry level.
			if (passedLevelId == 0) {
				passedLevelId++;
				string sql_str = "select * from levelinfo where levelId in (select min(levelId) from levelinfo where sectionid = " + sectionId + " and frontLevelId <= "
					                 + frontLevelId + ") order by levelId desc";
				Log_QL.Debug (sql_str);
				return GetLevelDatas (sql_str);
			} else {
				passedLevelId++;
				// Otherwise the list runs up to one past the cleared level, keeping only rows
				// whose frontLevelId is at most the given frontLevelId.
				string sql_str = "select * from levelinfo where sectionid = " + sectionId + " and levelId <=" + passedLevelId + " and frontLevelId <= "
					                 + frontLevelId + " order by levelId desc";
				Log_QL.Debug (sql_str);
				return GetLevelDatas (sql_str);
			}
		}

		public static LevelData[] GetHellLevelDatas(int sectionId, int passedLevelId, int frontLevelId)
		{
			// Unlike the difficult variant there is no special case for zero: passedLevelId 0
			// yields levelId <= 1.
			passedLevelId++;
			string sql_str = "select * from levelinfo where sectionid = " + sectionId + " and levelId <=" + passedLevelId + " and frontLevelId <= "
				                 + frontLevelId + " order by levelId desc";
			Log_QL.Debug(sql_str);
			return GetLevelDatas(sql_str);
		}

		/// <summary>
		/// The connection is disposed when the using block ends, after all rows have been copied;
		/// no rows gives an empty array, not null.
		/// </summary>
		static LevelData[] GetLevelDatas(string sql_str){
			List<LevelData> datas = new List<LevelData>();
			using (Database db = new Database()) {
				SqliteDataReaderHelper helper = new SqliteDataReaderHelper(db.ExecuteQuery(sql_str));
				while(helper.Read()){
					LevelData data = readFromHelper(helper);
					datas.Add(data);
				}
			}
			return datas.ToArray ();
		}

		static LevelData readFromHelper(SqliteDataReaderHelper helper){
			LevelData data = new LevelData();
			data.levelId = helper.GetInt("levelId");
			data.name = helper.GetString("name");
			data.sectionId = helper.GetInt("sectionId");
			data.energy = helper.GetInt("energy");
			data.levelLimit = helper.GetInt("levelLimit");
			data.wave1Id = helper.GetInt("waveId1");
			data.wave2Id = helper.GetInt("waveId2");
			data.wave3Id = helper.GetInt("waveId3");
			data.numberLimit = helper.GetInt("numberLimit");
			data.refreshCycle = helper.GetInt("refreshCycle");
			data.refreshTime = helper.GetString("refreshTime");
			data.expReward = helper.GetInt("expReward");
			data.moneyReward = helper.GetInt("moneyReward");
			data.img = helper.GetString("img1");
			data.bossId = helper.GetInt("bossId");
			data.difficult = helper.GetInt("difficult");
			// Only the first instance read for a levelId is kept; later reads build new objects
			// that are returned but not stored.
			if (!_dict.ContainsKey(data.levelId)) {
				_dict.Add(data.levelId, data);
			}
			return data;
		}
		/// <summary>
		/// Returns every level of the section, with no progress filter, still caching each row.
		/// </summary>
		public static LevelData[] GetLevelDatas(int sectionId){
			List<LevelData> datas = new List<LevelData>();
			string sql_str = "select * from levelinfo where sectionid = " + sectionId +" order by levelId desc";
			using (Database db = new Database()) {
				SqliteDataReaderHelper helper = new SqliteDataReaderHelper(db.ExecuteQuery(sql_str));
				while(helper.Read()){
					LevelData data = readFromHelper(helper);
					datas.Add(data);
				}
			}
			return datas.ToArray ();
		}

		public static LevelData GetLevelData(int levelId){
			// A cache hit returns the shared instance, so changes made by one caller are seen by
			// all later callers.
			if (_dict.ContainsKey (levelId)) {
				return _dict[levelId];
			}
			string sql_str = "select * from levelinfo where levelId = " + levelId;
			using (Database db = new Database()) {
				SqliteDataReaderHelper helper = new SqliteDataReaderHelper(db.ExecuteQuery(sql_str));
				if(helper.Read()){
					LevelData data = readFromHelper(helper);
					return data;
				}
			}
			// An unknown levelId logs a warning and returns null, and the miss is not cached, so
			// each retry queries again.
			Log_QL.Warn("LevelId invalid. " + levelId);
			return null;
		}
	}
}
