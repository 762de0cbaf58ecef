/*
 * Plain record of a formation's name, information text and position array.
 */
namespace Data
{
	public class FormationData
	{
		public string name;
		public string information;
		public int[] position;
	}
}
