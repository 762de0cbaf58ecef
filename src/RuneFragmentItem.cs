/*
 * Rune-fragment list entry. Assigning runeTmp wraps the template in a new RuneData for the base
 * class and fills the name, attribute, value and required-fragment labels. It places the rune icon
 * at a fixed position with its level hidden. The player's runeFragmentCount, compared with the
 * requirement, picks the colours. The combine button hands the template to the owning
 * RuneFragmentPage.
 */
using Data;
using System;
using UnityEngine;

public class RuneFragmentItem : RuneHeadItem
{
    private static Vector3 runeIconPos = new Vector3(-224f, -3f, -24f);
    public GameObject btn;
    public RuneItemInfo itemInfo;
    public RuneFragmentPage _runeFragmentPage;
    private Data.RuneTmp _runeTmp;

    protected override void Init()
    {
        base.Init();
        UIPanel panel = base.runeIcon.GetComponent<UIPanel>();
        UnityEngine.Object.DestroyImmediate(panel);
    }

    private void OnCombineBtn()
    {
        this._runeFragmentPage.OnCombineBtn(this._runeTmp);
    }

    public Data.RuneTmp runeTmp
    {
        get
        {
            return this._runeTmp;
        }
        set
        {
            this._runeTmp = value;
            // A fresh RuneData is created on each assignment, so the base class sees a rune built
            // only from the template.
            this._runeData = new Data.RuneData();
            this._runeData.runeTmp = this._runeTmp;
            this.itemInfo.runeName.text = this._runeTmp.name;
            this.itemInfo.shuxingLabel.text = this._runeTmp.GetShuxingStr();
            this.itemInfo.shuxingValueLabel.text = "+" + this._runeTmp.runeValue;
            this.itemInfo.fragmentLabel.text = this._runeTmp.flagmentCount.ToString();
            base.runeIcon.rune = this._runeTmp;
            base.runeIcon.levelLabel.text = this._runeTmp.level.ToString();
            base.runeIcon.headIcon.spriteName = this._runeTmp.img;
            base.runeIcon.frameIcon.spriteName = this._runeTmp.getQualityKuang(1);
            // Sizes the frame sprite to its atlas dimensions before the icon is moved to
            // runeIconPos.
            base.runeIcon.frameIcon.MakePixelPerfect();
            base.runeIcon.GetComponent<Transform>().localPosition = runeIconPos;
            NGUITools.SetActive(base.runeIcon.levelLabel.gameObject, false);
            // Example: holding 5 fragments when 8 are needed grays the background and colours the
            // count red; holding 8 or more colours it light green.
            if (GameManager.instance.playerManager.playerData.runeFragmentCount < this._runeTmp.flagmentCount)
            {
                this.bkGnd.spriteName = itemGray;
                this.itemInfo.fragmentLabel.color = Color.red;
            }
            else
            {
                this.itemInfo.fragmentLabel.color = new Color32(150, 255, 150, 255);
            }
            RuneInfoPage.isCanLock = false;
        }
    }

    [Serializable]
    public class RuneItemInfo
    {
        public UILabel runeName;
        public UILabel shuxingLabel;
        public UILabel shuxingValueLabel;
        public UILabel fragmentLabel;
    }
}
