using UnityEngine;

/// <summary>
/// 任意类型的item物体。
/// 需求：
///     1. 区分不同的item
/// </summary>
public class SingleItem : MonoBehaviour
{
    public UISprite img;        // 物品图
    public UILabel label;   // 物品名
    [HideInInspector]
    public int index;

    /// <summary>
    /// 可单选条目--UIToggle
    /// </summary>
    public UIToggle check;

    /// <summary>
    /// 放在item的父物体ScrollView调用
    /// </summary>
    /// <param name="spriteName">Item's image sprite name of atlas</param>
    /// <param name="arLabel"></param>
    public void InitializeSingleItem(string spriteName, string arLabel)
    {
        this.img.spriteName = spriteName;
        this.label.text = arLabel;
    }
}
