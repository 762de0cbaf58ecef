/*
 * Represents one chapter entry in a list as an Item. Its property setters write straight into the
 * UI: setting levelR updates the restriction label, and setting isSectionClear shows the clear
 * sprite or hides it. HideLevelRInfo hides both the restriction label and its caption object. The
 * itemInfo references must be assigned before any setter runs.
 */
using UnityEngine;

public class SectionItem : Item
{
    /// <summary>
    /// 章页面选项数据
    /// </summary>
    [System.Serializable]
    public class SectionItemInfo
    {
        public UILabel label;
        public UISprite newClearSprite;           // 是否已经通关提示
        [HideInInspector]
        public int sectionId;

        public GameObject dengjixianzhiLabelObj;     // 等级限制标签物体
        public UILabel levelRestrictedLabel;    // 挑战的等级限制文字
    }
    public SectionItemInfo itemInfo;

    /// <summary>
    /// 对应关卡的等级限制
    /// </summary>
    private int _levelR;
    public int levelR
    {
        get
        {
            return _levelR;
        }
        set
        {
            _levelR = value;
            // The label shows the raw number, so setting 15 displays "15".
            itemInfo.levelRestrictedLabel.text = value.ToString();
        }
    }

    /// <summary>
    /// 这个章节是否已经通关
    /// </summary>
    private bool _isSectionClear;
    public bool isSectionClear
    {
        get
        {
            return _isSectionClear;
        }
        set
        {
            _isSectionClear = value;

            // A false value only hides the sprite, while true shows it and forces the sprite name
            // to "clear".
            if (!_isSectionClear)
            {
                NGUITools.SetActive(itemInfo.newClearSprite.gameObject, false);
            }
            else
            {
                NGUITools.SetActive(itemInfo.newClearSprite.gameObject, true);
                itemInfo.newClearSprite.spriteName = "clear";
            }
        }
    }

    /// <summary>
    /// Adds nothing to the base initialization.
    /// </summary>
    protected override void Init()
    {
        base.Init();
    }

    public void HideLevelRInfo()
    {
        NGUITools.SetActive(itemInfo.levelRestrictedLabel.gameObject, false);
        NGUITools.SetActive(itemInfo.dengjixianzhiLabelObj, false);
    }
}
