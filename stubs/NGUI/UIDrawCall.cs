// Replacement for NGUI: UIDrawCall, the draw call of a widget; its dynamicMaterial keeps the shader values set on it.
using UnityEngine;

public class UIDrawCall : MonoBehaviour
{
    public enum Clipping
    {
        None = 0,
        AlphaClip = 2,
        SoftClip = 3,
        ConstrainButDontClip = 4,
    }

    Material mDynamicMat = new Material();

    public Material dynamicMaterial
    {
        get { return mDynamicMat; }
    }
}
