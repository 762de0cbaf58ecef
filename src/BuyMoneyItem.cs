/*
 * List entry that shows a money amount and its gold price, where setting count or price stores the
 * value and rewrites the matching label at once.
 */
using UnityEngine;

public class BuyMoneyItem : Item
{
	public UILabel label;
	public UILabel priceLabel;
	
	private int _count;
	private int _price;

	public int count{
		get{return _count;}
		set
		{
			_count = value;
			label.text = _count.ToString() + StringResource.MONEY;
		}
	}
	
	public int price{
		get{return _price;}
		set
		{
			_price = value;
			priceLabel.text = _price.ToString() + StringResource.GOLD;
		}
	}
}
