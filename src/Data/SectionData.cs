/*
 * Plain record of a section id, its name and level limit.
 */
namespace Data
{
	public class SectionData
	{
		public int sectionId;
		public string sectionName;
		public int levelLimit;
	}
}
