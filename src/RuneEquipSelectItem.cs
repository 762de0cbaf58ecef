/*
 * Selectable rune row in the equip picker. runeData fills the name, attribute text, '+value' and
 * the rune icon with frame type 2. itemEnabled switches the background between the normal and gray
 * sprites. Each assignment also clears the static RuneInfoPage.isCanLock, which RuneItem sets to
 * true, so the flag follows whichever kind of rune entry was filled last.
 */
using Data;
using System;
using UnityEngine;

public class RuneEquipSelectItem : RuneHeadItem
{
    public UILabel nameLabel;
    public UISprite bkgnd;
    public UIToggle check;
    public UILabel shuxingLabel;
    public UILabel shuxingValueLabel;
    public bool haveEquipSameTypeRune = false;
    private bool _itemEnabled;

    protected override void Init()
    {
        base.Init();
        UIPanel panel = base.runeIcon.GetComponent<UIPanel>();
        if (panel)
        {
            UnityEngine.Object.DestroyImmediate(panel);
        }
    }

    public bool itemEnabled
    {
        get
        {
            return this._itemEnabled;
        }
        set
        {
            this._itemEnabled = value;
            // Enabling also resets the tint to white; disabling changes only the sprite and keeps
            // the current tint.
            if (this._itemEnabled)
            {
                this.bkgnd.spriteName = itemNormal;
                this.bkgnd.color = Color.white;
            }
            else
            {
                this.bkgnd.spriteName = itemGray;
            }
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
            this.nameLabel.text = this._runeData.runeTmp.name;
            this.shuxingLabel.text = this._runeData.runeTmp.GetShuxingStr();
            this.shuxingValueLabel.text = "+" + this._runeData.runeTmp.runeValue;
            base.runeIcon.rune = this._runeData.runeTmp;
            base.runeIcon.levelLabel.text = this._runeData.runeTmp.level.ToString();
            base.runeIcon.headIcon.spriteName = this._runeData.runeTmp.img;
            base.runeIcon.frameIcon.spriteName = this._runeData.runeTmp.getQualityKuang(2);
            RuneInfoPage.isCanLock = false;
        }
    }
}
