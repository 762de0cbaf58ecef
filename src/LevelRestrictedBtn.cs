/*
 * Puts a level check in front of a button's existing click message. Awake takes the target and
 * function name from the attached UIButtonMessage, destroys it, and adds two new messages that
 * send press and release to this object. On release, the saved message is forwarded only if the
 * player's level reaches restrictedLevel; otherwise a bubble names the required level.
 */
using UnityEngine;

/// <summary>
/// 副本挑战等级限制控制脚本
/// </summary>
public class LevelRestrictedBtn : MonoBehaviour
{
    public int restrictedLevel;         // 可挑战所需最低等级

    private string msgName;
    private GameObject target;

    // UIButtonMessage 已附加在此物体上。
    private void Awake()
    {
        // 保存原有的消息目标与方法名，改由自身 SendMessage() 转发
        var bm = this.gameObject.GetComponent<UIButtonMessage>();
        this.target = bm.target;
        this.msgName = bm.functionName;
        // The original component is destroyed right away so it can never send its message and skip
        // the check. Awake fails if no UIButtonMessage is attached.
        DestroyImmediate(bm);

        bm = this.gameObject.AddComponent<UIButtonMessage>();
        bm.target = this.gameObject;
        bm.functionName = "BtnPressed";
        bm.trigger = UIButtonMessage.Trigger.OnPress;
        bm = this.gameObject.AddComponent<UIButtonMessage>();
        bm.target = this.gameObject;
        bm.functionName = "BtnReleased";
        bm.trigger = UIButtonMessage.Trigger.OnRelease;
    }

    private void BtnPressed()
    {
    }

    private void BtnReleased()
    {
        // 玩家等级不足时提示，否则转发原有消息
        if (GameManager.instance.playerManager.playerData.level < restrictedLevel)
        {
            BubbleDialog.instance.ShowBubble(string.Format(
                StringResource.OPEN_AT_LEVEL, restrictedLevel));
        }
        else
        {
            // A plain SendMessage raises an error if the target has no method with this name.
            target.SendMessage(msgName);
        }
    }
}
