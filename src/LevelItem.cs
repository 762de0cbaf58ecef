/*
 * Fills a stage list entry from Data.LevelData: the name, the energy cost and, when the level has
 * a boss, the boss card's name, head texture and quality frame. remainClearCount writes the
 * remaining-clears text, or at zero or below grays the background and hides that label. The static
 * isAdvancedLevel flag is read only in each entry's Init, so changing it later does not affect
 * entries already created.
 */
using Data;
using UnityEngine;

public class LevelItem : Item
{
    private Data.LevelData _levelData;
    private int _remainClearCount;
    public static bool isAdvancedLevel = false;
    public UILabel nameLabel;
    public UILabel energyLabel;
    public UISprite newClearSprite;
    public UILabel remainLabel;
    public UILabel bossNameLabel;
    public UISprite bossQualitySprite;
    public UITexture bossHeadImg;
    public GameObject bossInfo;

    protected override void Init()
    {
        Transform bossHeadTransform = this.bossHeadImg.GetComponent<Transform>();
        // Shifts the boss head one unit along negative z from its authored position.
        bossHeadTransform.localPosition += new Vector3(0f, 0f, -1f);
        if (isAdvancedLevel)
        {
            this.bkGnd.spriteName = "advancedFuben_normal";
        }
    }

    public Data.LevelData levelData
    {
        get
        {
            return this._levelData;
        }
        set
        {
            this._levelData = value;
            this.nameLabel.text = this._levelData.name;
            this.energyLabel.text = this._levelData.energy.ToString();
            // A bossId of 0 means the level has no boss, so the boss block is hidden.
            if (this._levelData.bossId == 0)
            {
                NGUITools.SetActive(this.bossInfo, false);
            }
            else
            {
                NGUITools.SetActive(this.bossInfo, true);
                CardData cardData = DAO.CardTable.GetCardData(this._levelData.bossId);
                this.bossNameLabel.text = cardData.name;
                // The texture path is GlobalInfo.headCardsPath followed by the card's headImg.
                this.bossHeadImg.mainTexture = Resources.Load(GlobalInfo.headCardsPath + cardData.headImg) as Texture2D;
                this.bossQualitySprite.spriteName = "generalRecord_" + Page.GetQualitySprite(cardData.quality);
            }
        }
    }

    public int remainClearCount
    {
        get
        {
            return this._remainClearCount;
        }
        set
        {
            this._remainClearCount = value;
            if (value <= 0)
            {
                this.bkGnd.spriteName = "advancedFuben_disabled";
                this.remainLabel.enabled = false;
            }
            else
            {
                this.remainLabel.enabled = true;
                this.remainLabel.text = string.Format(StringResource.LABEL_LEVEL_REMAIN_COUNT, value);
            }
        }
    }
}
