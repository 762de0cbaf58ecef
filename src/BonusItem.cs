/*
 * Shows one bonus entry. Assigning bonusInfo picks an icon, fills the name and explanation labels,
 * and spawns a star effect for money or gold rewards. Assigning complete switches the finished and
 * running flags and rewrites the progress label. The two star prefabs are loaded lazily and shared
 * by every instance through static fields. bonusInfo must be set before complete, because
 * UpdateStepInfo reads the stored bonus.
 */
using UnityEngine;
using GameNetwork;

public class BonusItem : Item {
    public UISprite icon;
    public UILabel nameLabel;
    public UILabel explanLabel;
    public UILabel stepLabel;
    public UISprite completeFlag;
    public UISprite runningFlag;
    static GameObject _starOnMoney;
    static GameObject _starOnGold;
    /// <summary>
    /// Loaded on first access and cached. If Resources.Load finds nothing, the cache stays null and
    /// each later access tries again.
    /// </summary>
    static GameObject starOnMoney
    {
        get
        {
            if (_starOnMoney == null)
                _starOnMoney = Resources.Load(LSString.itemEffectPath + "starOnMoney") as GameObject;
            return _starOnMoney;
        }
    }
    static GameObject starOnGold
    {
        get
        {
            if (_starOnGold == null)
                _starOnGold = Resources.Load(LSString.itemEffectPath + "starOnGold") as GameObject;
            return _starOnGold;
        }
    }
    BonusInfo _bonusInfo;
    bool _complete;

    public BonusInfo bonusInfo
    {
        get
        {
            return _bonusInfo;
        }
        set
        {
            _bonusInfo = value;
            // A positive mainCardQuality means the icon is the player's first card head at that
            // quality. With firstCardId 4001 and quality 3, integer division gives 4001 / 2000 =
            // 2, so the name is "head_2_3". If the atlas lacks that sprite, the icon is hidden
            // with no fallback to the bonus's own icon.
            if (_bonusInfo.mainCardQuality > 0)
            {
                //设置当前第一张卡牌
                string iconName = "head_" + GameManager.instance.playerManager.playerData.firstCardId / 2000 + "_" + _bonusInfo.mainCardQuality;
                Log_QL.Debug("icon " + iconName);
                if (icon.atlas.GetSprite(iconName) != null)
                {
                    //显示第一张变更后的卡牌    
                    icon.enabled = true;
                    icon.spriteName = iconName;
                    icon.MakePixelPerfect();
                }
                else
                    icon.enabled = false;
                }
            else if (!string.IsNullOrEmpty(_bonusInfo.icon) && icon.atlas.GetSprite(_bonusInfo.icon) != null)
            {
                icon.enabled = true;
                icon.spriteName = _bonusInfo.icon;
                icon.MakePixelPerfect();
            }
            else
            {
                icon.enabled = false;
            }
            nameLabel.text = _bonusInfo.bonusName;
            explanLabel.text = _bonusInfo.bonusExplan;

            // 播放道具增加动画效果
            if (_bonusInfo.itemKind == (int)ItemType.Money)
            {
                GameObject go = NGUITools.AddChild(this.gameObject, starOnMoney);
                go.transform.localPosition = itemEffectPos;
            }
            if (_bonusInfo.itemKind == (int)ItemType.Gold)
            {
                GameObject go = NGUITools.AddChild(this.gameObject, starOnGold);
                go.transform.localPosition = itemEffectPos;
            }
        }
    }

    /// <summary>
    /// Setting this always refreshes both flags and the step label, even when the value is
    /// unchanged.
    /// </summary>
    public bool complete
    {
        get
        {
            return _complete;
        }
        set
        {
            _complete = value;
            completeFlag.enabled = _complete;
            runningFlag.enabled = !_complete;
            UpdateStepInfo();
        }
    }

    //更新进度文本显示
    void UpdateStepInfo()
    {
        // LABEL_BONUS_STEP is formatted as current, then target. When complete, types 0, 5 and 6
        // show complete over complete, and types 1 to 3 show 1 over 1. Type 4 and unknown types
        // hide the label.
        if (_complete)
        {
            switch (_bonusInfo.bonusType)
            {
                case 0: //升级
                    stepLabel.enabled = true;
                    stepLabel.text = string.Format(StringResource.LABEL_BONUS_STEP, _bonusInfo.complete, _bonusInfo.complete);
                    break;
                case 1: //战斗胜利
                    stepLabel.enabled = true;
                    stepLabel.text = string.Format(StringResource.LABEL_BONUS_STEP, 1, 1);
                    break;
                case 2: //关卡
                    stepLabel.enabled = true;
                    stepLabel.text = string.Format(StringResource.LABEL_BONUS_STEP, 1, 1);
                    break;
                case 3: //学会新技能
                    stepLabel.enabled = true;
                    stepLabel.text = string.Format(StringResource.LABEL_BONUS_STEP, 1, 1);
                    break;
                case 4: //指定剧情
                    stepLabel.enabled = false;
                    break;
                case 5: //达到玩家等级
                    stepLabel.enabled = true;
                    stepLabel.text = string.Format(StringResource.LABEL_BONUS_STEP, _bonusInfo.complete, _bonusInfo.complete);
                    break;
                case 6: //连胜
                    stepLabel.enabled = true;
                    stepLabel.text = string.Format(StringResource.LABEL_BONUS_STEP, _bonusInfo.complete, _bonusInfo.complete);
                    break;
                default:
                    stepLabel.enabled = false;
                    break;
            }
        }
        else
        {
            // While running, type 0 compares the player's current level with the target in
            // complete. Types 5 and 6 use curStep, and types 1 to 3 show 0 over 1. For example, a
            // level 12 player on a level 15 target formats 12 and 15.
            switch (_bonusInfo.bonusType)
            {
                case 0: //升级
                    stepLabel.enabled = true;
                    stepLabel.text = string.Format(StringResource.LABEL_BONUS_STEP, GameManager.instance.playerManager.playerData.level, _bonusInfo.complete);
                    break;
                case 1: //战斗胜利
                    stepLabel.enabled = true;
                    stepLabel.text = string.Format(StringResource.LABEL_BONUS_STEP, 0, 1);
                    break;
                case 2: //关卡
                    stepLabel.enabled = true;
                    stepLabel.text = string.Format(StringResource.LABEL_BONUS_STEP, 0, 1);
                    break;
                case 3: //学会新技能
                    stepLabel.enabled = true;
                    stepLabel.text = string.Format(StringResource.LABEL_BONUS_STEP, 0, 1);
                    break;
                case 4: //指定剧情
                    stepLabel.enabled = false;
                    break;
                case 5: //达到玩家等级
                    stepLabel.enabled = true;
                    stepLabel.text = string.Format(StringResource.LABEL_BONUS_STEP, _bonusInfo.curStep, _bonusInfo.complete);
                    break;
                case 6: //连胜
                    stepLabel.enabled = true;
                    stepLabel.text = string.Format(StringResource.LABEL_BONUS_STEP, _bonusInfo.curStep, _bonusInfo.complete);
                    break;
                default:
                    stepLabel.enabled = false;
                    break;
            }
        }
    }
}
