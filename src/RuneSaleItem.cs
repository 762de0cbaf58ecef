/*
 * Rune row in the sell list. runeData shows the rune name, its sellPrice and the rune icon with
 * frame type 2, and it clears RuneInfoPage.isCanLock. Init removes the icon's UIPanel when one
 * exists.
 */
using Data;
using System;
using UnityEngine;

public class RuneSaleItem : RuneHeadItem
{
    public UILabel nameLabel;
    public UILabel moneyLabel;
    public UIToggle check;

    protected override void Init()
    {
        base.Init();
        UIPanel panel = base.runeIcon.GetComponent<UIPanel>();
        if (panel)
        {
            UnityEngine.Object.DestroyImmediate(panel);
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
            this.moneyLabel.text = this._runeData.runeTmp.sellPrice.ToString();
            base.runeIcon.rune = this._runeData.runeTmp;
            base.runeIcon.levelLabel.text = this._runeData.runeTmp.level.ToString();
            base.runeIcon.headIcon.spriteName = this._runeData.runeTmp.img;
            base.runeIcon.frameIcon.spriteName = this._runeData.runeTmp.getQualityKuang(2);
            RuneInfoPage.isCanLock = false;
        }
    }
}
