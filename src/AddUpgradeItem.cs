/*
 * A hero head list entry whose heroInfo setter fills the inherited head icon and job sprite from
 * the hero's card data. For heroes that GameDataManager reports as material cards, it also starts
 * a fading tween on the experience label.
 */
using PersistentData;
using UnityEngine;

public class AddUpgradeItem : HeroHeadItem
{
    public GameObject blackMask;
    public UILabel nameLabel;
    public UILabel expLabel;
    public UILabel equipRuneLabel; //“已装备符文”（小字）
    public UIToggle check;
    public UISprite type;

    public HeroInfo heroInfo
    {
        get
        {
            return _heroInfo;
        }
        set
        {
            _heroInfo = value;
            headIcon.heroInfo = _heroInfo;
            jobSprite.spriteName = HeroHeadItem.Job2Sprite(_heroInfo.cardData.job);

            if (GameDataManager.IsMatCard(value))
            {
                var lsat = expLabel.gameObject.AddComponent<LSAlphaTween>();
                lsat.alphaFullDelay = 0.7f;
                expLabel.SendMessage(LSString.StartEffect);
            }
        }
    }
}
