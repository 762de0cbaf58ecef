/*
 * Shows one recharge option from RechargeData. The price in cash units, a gold count and an
 * extra-gold figure are all derived from rechargeAmount and gold.
 */
using Data;
using UnityEngine;

public class RechargeItem : Item
{
    private RechargeData _data;
    private int _count;
    private int _price;
    public UILabel label;
    public UILabel priceLabel;
    public UILabel extraLabel;

    public Data.RechargeData data
    {
        get
        {
            return this._data;
        }
        set
        {
            this._data = value;
            // Example: rechargeAmount 10 and gold 50 give price 10, count 20 and extra 50 - 20*2 =
            // 10.
            this.price = this._data.rechargeAmount;
            this.count = this._data.rechargeAmount * 2;
            this.extraLabel.text = (this._data.gold - (this.count * 2)).ToString();
        }
    }

    public int count
    {
        get
        {
            return this._count;
        }
        set
        {
            this._count = value;
            this.label.text = this._count.ToString() + StringResource.GOLD;
        }
    }

    public int price
    {
        get
        {
            return this._price;
        }
        set
        {
            this._price = value;
            this.priceLabel.text = this._price.ToString() + StringResource.CASHUNIT;
        }
    }
}
