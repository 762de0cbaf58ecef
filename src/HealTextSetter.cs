using UnityEngine;

/// <summary>
/// The heal number shown over a healed unit (the amount comes as a negative damage).
/// </summary>
public class HealTextSetter : MonoBehaviour
{
    public UILabel label;

    public void SetText(string text)
    {
        label.text = "+" + text.TrimStart('-');
    }
}
