/*
 * Rune inventory row. runeData fills the name, attribute text, value, level and lock icon, and
 * picks an upgradeable or a level-full state from upgradeId. The upgrade button passes the rune to
 * RuneUpgradePage through its static runeBeUpgraded field and then asks GameGUI to open that page.
 * Filling an entry sets RuneInfoPage.isCanLock to true, while the other rune entries set it to
 * false.
 */
using Data;
using System;
using UnityEngine;

public class RuneItem : RuneHeadItem
{
    public UILabel alreadyEquipLabel;
    public RuneItemInfo itemInfo;
    public GameObject levelFullLabelObj;
    public GameObject upgradeButton;

    protected override void Init()
    {
        base.Init();
        UIPanel panel = base.runeIcon.GetComponent<UIPanel>();
        if (panel)
        {
            UnityEngine.Object.DestroyImmediate(panel);
        }
        // The button stays hidden until runeData decides whether the rune can still be upgraded.
        this.upgradeButton.SetActive(false);
    }

    private void OnUpgradeBtn()
    {
        if (this._runeData.runeTmp.upgradeId != 0)
        {
            // The static field is set before the page-switch message, so it already holds the rune
            // when the message is handled.
            RuneUpgradePage.runeBeUpgraded = this._runeData;
            GameGUI.instance.SendMessage("ToRuneUpgradePage");
        }
    }

    public Data.RuneData runeData
    {
        get
        {
            return this._runeData;
        }
        set
        {
            this._runeData = value;
            this.itemInfo.runeName.text = this._runeData.runeTmp.name;
            this.itemInfo.shuxingLabel.text = this._runeData.runeTmp.GetShuxingStr();
            this.itemInfo.shuxingValueLabel.text = "+" + this._runeData.runeTmp.runeValue;
            base.runeIcon.rune = this._runeData.runeTmp;
            base.runeIcon.levelLabel.text = this._runeData.runeTmp.level.ToString();
            // upgradeId 0 marks a rune at its last level. Its level text turns yellow and
            // DarkLight mode grays the background through Item.btnMode. The upgrade button is
            // hidden and the level-full label is shown.
            if (this._runeData.runeTmp.upgradeId == 0)
            {
                base.runeIcon.levelLabel.color = Color.yellow;
                base.btnMode = ItemBtnMode.DarkLight;
                this.upgradeButton.SetActive(false);
                this.levelFullLabelObj.SetActive(true);
            }
            else
            {
                base.runeIcon.levelLabel.color = Color.white;
                base.btnMode = ItemBtnMode.HighLight;
                this.upgradeButton.SetActive(true);
                this.levelFullLabelObj.SetActive(false);
            }
            base.runeIcon.headIcon.spriteName = this._runeData.runeTmp.img;
            base.runeIcon.frameIcon.spriteName = this._runeData.runeTmp.getQualityKuang(2);
            // Only an isLock value of 1 shows the lock icon; any other value hides it.
            if (this._runeData.isLock == 1)
            {
                NGUITools.SetActive(this.itemInfo.lockIcon.gameObject, true);
            }
            else
            {
                NGUITools.SetActive(this.itemInfo.lockIcon.gameObject, false);
            }
            RuneInfoPage.isCanLock = true;
        }
    }

    [Serializable]
    public class RuneItemInfo
    {
        public UILabel runeName;
        public UILabel shuxingLabel;
        public UILabel shuxingValueLabel;
        public UISprite lockIcon;
    }
}
