/*
 * Plain text record: an explanation, a death line, four get-info strings.
 */
namespace Data
{
	public class CardInformationData
	{
		public string explain;
		public string deathTalk;
		public string getInfo_1;
		public string getInfo_2;
		public string getInfo_3;
		public string getInfo_4;
	}
}
