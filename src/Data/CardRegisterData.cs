/*
 * Plain record of three type numbers plus an item kind and id.
 */
namespace Data
{
	public class CardRegisterData
	{
		public int typeNumber1;
		public int typeNumber2;
		public int typeNumber3;
		public int itemKind;
		public int itemId;
	}
}
