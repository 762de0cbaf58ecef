// Replacement for NGUI: UIDrawCall, the draw call of a widget; its dynamicMaterial keeps the shader values set on it.
using UnityEngine;

public class UIDrawCall : MonoBehaviour
{
    public enum Clipping
    {
        None = 0,
        SoftClip = 3,
    }

    Material mDynamicMat = new Material();

    public Material dynamicMaterial
    {
        get { return mDynamicMat; }
    }
}
