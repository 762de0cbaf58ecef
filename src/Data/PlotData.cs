/*
 * Plain record of one plot event tied to a level, wave and scenario.
 */
namespace Data
{
	public class PlotData
	{
		public int levelId;
		public int waveId;
		public int scenarioId;
		public int eventType;
		public int camp;
		public int cardId;
		public int talkPosition;
		public string talkContent;
		public int inFormation;
		public int position;
	}
}
