using UnityEngine;

/// <summary>
/// The damage number shown over a hit unit; a critical hit shows the critical sign too.
/// </summary>
public class DamageTextSetter : MonoBehaviour
{
    public UILabel label;
    public GameObject criticalSign;

    public void SetText(string text, bool isCritical)
    {
        label.text = text;
        NGUITools.SetActive(criticalSign, isCritical);
    }
}
