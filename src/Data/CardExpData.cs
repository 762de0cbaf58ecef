/*
 * Plain record of a card's exp, money, output exp and price.
 */
namespace Data
{
	public class CardExpData
	{
		public int exp;
		public int gameMoney;
		public int outputExp;
		public int price;
	}
}
