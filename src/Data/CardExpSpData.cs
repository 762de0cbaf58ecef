/*
 * Plain record holding only an output exp and a price.
 */
namespace Data
{
	public class CardExpSpData
	{
		public int outputExp;
		public int price;
	}
}
