/*
 * Fetches the scenario rows of one level, in scenarioId order, into an array of PlotData for
 * playback. Each call opens its own database connection and nothing is cached, so repeated calls
 * re-read the table.
 */
using UnityEngine;
using Data;
using System.Collections.Generic;
namespace DAO {
	public class PlotTable : MonoBehaviour {

		public PlotTable ()
		{
		}

		public static PlotData[] GetPlotDatas(int levelId){
			// Sorting by scenarioId gives the playback sequence; a level without rows yields an
			// empty array.
			string sql_str = "select * from scenario where levelId = " + levelId + " order by scenarioId";
			List<PlotData> list = new List<PlotData> ();
			using (Database db = new Database()) {
				SqliteDataReaderHelper helper = new SqliteDataReaderHelper(db.ExecuteQuery(sql_str));
				while(helper.Read()){
					PlotData data = new PlotData();
					data.levelId = helper.GetInt("levelId");
					data.waveId = helper.GetInt("waveId");
					data.scenarioId = helper.GetInt("scenarioId");
					data.eventType = helper.GetInt("eventType");
					data.camp = helper.GetInt("camp");
					data.cardId = helper.GetInt("cardId");
					data.talkPosition = helper.GetInt("talkPosition");
					data.talkContent = helper.GetString("talkContent");
					data.inFormation = helper.GetInt("inFormation");
					data.position=helper.GetInt("position");
					list.Add(data);
				}
			}
			return list.ToArray ();
		}
	}
}
