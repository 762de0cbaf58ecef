// Replacement for NGUI: UISlider; value and the obsolete sliderValue are one value, clamped to 0..1.
using UnityEngine;

public class UISlider : MonoBehaviour
{
    float mValue = 1f;

    public float value
    {
        get { return mValue; }
        set { mValue = Mathf.Clamp01(value); }
    }

    public float sliderValue
    {
        get { return this.value; }
        set { this.value = value; }
    }
}
