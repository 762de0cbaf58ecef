// Replacement for NGUI: UITexture (mainTexture, material).
using UnityEngine;

public class UITexture : UIWidget
{
    Texture mTexture;
    Material mMat;

    public Texture mainTexture
    {
        get { return mTexture; }
        set { mTexture = value; }
    }

    // No material assets are shipped: a texture without one gets its own, which keeps the shader values set on it.
    public Material material
    {
        get
        {
            if (mMat == null) mMat = new Material();
            return mMat;
        }
        set { mMat = value; }
    }
}
