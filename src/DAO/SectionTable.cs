/*
 * Reads chapter rows into SectionData arrays with no cache, so every call opens the database. Both
 * public methods build a query and share one reader loop, which returns an empty array when
 * nothing matches.
 */
using Data;
using System.Collections.Generic;
namespace DAO{
	public class SectionTable{
		private SectionTable(){

		}

		/// <summary>
		/// 某类章节（1 普通，2 精英/困难，3 活动），按 sectionId 排列
		/// </summary>
		public static SectionData[] GetSectionDatas(int type){
			string sql_str = "select * from section where type = " + type + " order by sectionId";
			// This resolves to the private string overload, not back to the int one.
			return GetSectionDatas(sql_str);
		}

		/// <summary>
		/// 新手引导时只开放的章节：第一个普通章节
		/// </summary>
		public static SectionData[] GetNewcomerSectionDatas(){
			// Limit 1 makes the result hold at most one chapter, the lowest sectionId of type 1.
			string sql_str = "select * from section where type = 1 order by sectionId limit 1";
			return GetSectionDatas(sql_str);
		}

		static SectionData[] GetSectionDatas(string sql_str){
			List<SectionData> list = new List<SectionData>();
			using (Database db = new Database()) {
				SqliteDataReaderHelper helper = new SqliteDataReaderHelper(db.ExecuteQuery(sql_str));
				while(helper.Read()){
					SectionData data = new SectionData();
					data.sectionId = helper.GetInt("sectionId");
					data.sectionName = helper.GetString("sectionName");
					data.levelLimit = helper.GetInt("levelLimit");
					list.Add(data);
				}
			}
			return list.ToArray();
		}
	}
}
