/*
 * Setting heroInfo fills the portrait sprite and the quality frame. For example, quality 3 selects
 * "HeadFrame3". The value must be non-null.
 */
using UnityEngine;

/// <summary>
/// 单体向前头像物体。
/// 用于战斗页面预设
/// </summary>
public class SingleHero : MonoBehaviour
{
    public UISprite icon;       // 卡牌头像
    public UISprite frame;      // 品质框
    private HeroInfo _heroInfo;
    public HeroInfo heroInfo
    {
        get
        {
            return _heroInfo;
        }
        set
        {
            _heroInfo = value;
            icon.spriteName = _heroInfo.headImg;
            frame.spriteName = "HeadFrame" + _heroInfo.quality;
        }
    }
}
