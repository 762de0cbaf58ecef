/*
 * Rune row in the upgrade material picker. runeData shows the name, attribute text, value, the
 * experience the rune gives and its icon with frame type 2. It then sizes the frame to its atlas
 * sprite and recentres it horizontally. Each assignment clears RuneInfoPage.isCanLock.
 */
using Data;
using System;
using UnityEngine;

public class RuneUpgradeSelectItem : RuneHeadItem
{
    public UILabel nameLabel;
    public UISprite bkgnd;
    public UIToggle check;
    public UILabel shuxingLabel;
    public UILabel shuxingValueLabel;
    public UILabel expLabel;
    public bool haveEquipSameTypeRune = false;

    protected override void Init()
    {
        base.Init();
        UIPanel panel = base.runeIcon.GetComponent<UIPanel>();
        UnityEngine.Object.DestroyImmediate(panel);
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
            // Concatenating with string.Empty turns the numeric outputExp into text.
            this.expLabel.text = string.Empty + this._runeData.outputExp;
            base.runeIcon.rune = this._runeData.runeTmp;
            base.runeIcon.levelLabel.text = this._runeData.runeTmp.level.ToString();
            base.runeIcon.headIcon.spriteName = this._runeData.runeTmp.img;
            base.runeIcon.frameIcon.spriteName = this._runeData.runeTmp.getQualityKuang(2);
            base.runeIcon.frameIcon.MakePixelPerfect();
            Transform transform = base.runeIcon.frameIcon.transform;
            // After MakePixelPerfect, the frame is placed at x 0 and keeps its y and z.
            transform.localPosition = new Vector3(0f, transform.localPosition.y, transform.localPosition.z);
            RuneInfoPage.isCanLock = false;
        }
    }
}
