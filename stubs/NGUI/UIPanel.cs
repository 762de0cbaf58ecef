// Replacement for NGUI: UIPanel (alpha clamped to 0..1 as NGUI does, clipping and its range).
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    float mAlpha = 1f;

    public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;

    public Vector4 clipRange;

    public float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }
}
