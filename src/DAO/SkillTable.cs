/*
 * Reads a skill row, including its target, its two buff ids and the resource names for its
 * effects, and caches each found row for the life of the process. Because attacks, active skills
 * and buffs share the table, buff1 and buff2 are ids to look up here again. A missing id logs a
 * warning and returns null and is not cached, so each later call queries again.
 */
using Data;
using System.Collections.Generic;
namespace DAO{
	public class SkillTable{
		static Dictionary<int, SkillData> _dict = new Dictionary<int, SkillData>();
		private SkillTable(){

		}

		/// <summary>
		/// 技能（普通攻击、主动技能与 buff 都是技能表的行）
		/// </summary>
		public static SkillData GetSkillData(int id){
			if (_dict.ContainsKey (id)) {
				return _dict[id];
			}
			string sql_str = "select * from skill where id = " + id;
			using (Database db = new Database()) {
				SqliteDataReaderHelper helper = new SqliteDataReaderHelper(db.ExecuteQuery(sql_str));
				if(helper.Read()){
					SkillData data = new SkillData();
					data.name = helper.GetString("name");
					data.explaine = helper.GetString("explaine");
					data.skillStar = helper.GetInt("skillStar");
					data.isSkillStar = helper.GetInt("isSkillStar");
					data.skillAction = helper.GetString("skillAction");
					data.target = helper.GetInt("target");
					data.buff1 = helper.GetInt("buff1");
					data.buff2 = helper.GetInt("buff2");
					data.buffIcon1 = helper.GetString("buffIcon1");
					data.buffIcon2 = helper.GetString("buffIcon2");
					data.buffEffect = helper.GetString("buffEffect");
					data.attackResource = helper.GetString("attackResource");
					data.flyResource = helper.GetString("flyResource");
					data.hitResource = helper.GetString("hitResource");
					data.fullResource = helper.GetString("fullResource");
					data.sceneResource = helper.GetString("sceneResource");
					// The add follows the ContainsKey check above, so one id is added only once.
					_dict.Add(id, data);
					return data;
				}
			}
			Log_QL.Warn("skill invalid. " + id);
			return null;
		}
	}
}
