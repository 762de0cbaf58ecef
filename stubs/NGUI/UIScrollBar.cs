// Replacement for NGUI: UIScrollBar; scrollValue is the slider's value.
using UnityEngine;

public class UIScrollBar : UISlider
{
    float mSize = 1f;

    public float scrollValue
    {
        get { return this.value; }
        set { this.value = value; }
    }

    public float barSize
    {
        get { return mSize; }
        set { mSize = Mathf.Clamp01(value); }
    }
}
