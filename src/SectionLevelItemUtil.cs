/*
 * Swaps the background sprite of a level button between its released, pressed and disabled looks.
 * isAdvancedMode is static, so one value applies to every button, and it must be set before a
 * button's Awake to pick its first sprite. Awake adds two UIButtonMessages that route press and
 * release to this object. DisableItem sets the disabled sprite and a flag, so later releases keep
 * that sprite.
 */
using UnityEngine;

/// <summary>
/// 关卡标签项。超链接按钮状态转换
/// 同时：
///     1. 外部可控制一关卡按钮的按下状态
///     2. 按钮的禁用机制
/// </summary>
public class SectionLevelItemUtil : MonoBehaviour
{
    // 按钮为普通关卡时、未掌握时
    private static string normalPressed = "fuben_down";            // 按下贴图
    private static string normalReleased = "fuben_normal";         // 未按下贴图

    // 按钮为高级关卡时、未掌握时
    private static string advancedPressed = "advancedFuben_down";           // 按下贴图
    private static string advancedReleased = "advancedFuben_normal";        // 未按下贴图
    private static string advancedDisabled = "advancedFuben_disabled";      // 禁用贴图

    public UISprite bk;     // 背景图

    /// <summary>
    /// Pressed and Released read this value each time, so changing it later also changes the
    /// sprites those methods choose.
    /// </summary>
    public static bool isAdvancedMode;      // 外部决定此按钮为高级关卡or普通关卡

    private bool btnDisabled;       // 关卡已为玩家掌握，使得按钮已被禁用

    private void Awake()
    {
        if (!isAdvancedMode)
        {
            bk.spriteName = normalReleased;
        }
        else
        {
            bk.spriteName = advancedReleased;
        }

        var bm = this.gameObject.AddComponent<UIButtonMessage>();
        bm.target = this.gameObject;
        bm.functionName = "Pressed";
        bm.trigger = UIButtonMessage.Trigger.OnPress;
        bm = this.gameObject.AddComponent<UIButtonMessage>();
        bm.target = this.gameObject;
        bm.functionName = "Released";
        bm.trigger = UIButtonMessage.Trigger.OnRelease;
    }

    private void Pressed()
    {
        // btnDisabled is not checked here, so a disabled button still shows the pressed sprite
        // until it is released.
        if (!isAdvancedMode)
        {
            bk.spriteName = normalPressed;
        }
        else
        {
            bk.spriteName = advancedPressed;
        }
    }

    private void Released()
    {
        if (!btnDisabled)
        {
            if (!isAdvancedMode)
            {
                bk.spriteName = normalReleased;
            }
            else
            {
                bk.spriteName = advancedReleased;
            }
        }
        else
        {
            // The disabled look always uses the advanced sprite, in either mode.
            bk.spriteName = advancedDisabled;
        }
    }

    /// <summary>
    /// 外部调用:禁用此按钮
    /// </summary>
    private void DisableItem()
    {
        // The flag makes Released return to this sprite instead of the normal released one.
        bk.spriteName = advancedDisabled;
        btnDisabled = true;
    }
}
