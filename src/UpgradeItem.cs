/*
 * Shows a hero in the upgrade list. Setting heroInfo stores it in the inherited field and fills
 * the head icon, stat labels, name and job sprite. Because the property is declared with new, code
 * that holds this object as a HeroHeadItem uses the base property, and none of these labels are
 * updated then.
 */
using UnityEngine;
using System;

public class UpgradeItem : HeroHeadItem
{
	/// <summary>
	/// 升阶--可供升级的满级装备及其他
	/// </summary>
	public UILabel levelFullLabel;

    #region Data Structure

    [System.Serializable]
    public class UpgradeItemInfo
    {
        public UILabel nameLabel;
        public UILabel hpLabel;
        public UILabel atkLabel;
        public UILabel defLabel;
    }
    public UpgradeItemInfo itemInfo;
    #endregion

    public new HeroInfo heroInfo
    {
        get
        {
            return _heroInfo;
        }
        set
        {
            _heroInfo = value;
            headIcon.heroInfo = _heroInfo;
            itemInfo.atkLabel.text = _heroInfo.attackPoint.ToString();
            itemInfo.defLabel.text = _heroInfo.defencePoint.ToString();
            itemInfo.hpLabel.text = _heroInfo.HP.ToString();
            itemInfo.nameLabel.text = _heroInfo.name;
            // Job2Sprite and jobSprite come from HeroHeadItem; the value needs a non-null
            // cardData.
            jobSprite.spriteName = Job2Sprite(_heroInfo.cardData.job);
        }
    }
}
