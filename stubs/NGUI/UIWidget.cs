// Replacement for NGUI: UIWidget, the base of UILabel/UISprite/UITexture. Nothing is drawn; the state is kept.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public enum Pivot
    {
        Left,
        Center,
    }

    protected Color mColor = Color.white;
    protected Pivot mPivot = Pivot.Center;
    protected int mWidth = 100;
    protected int mDepth = 0;
    UIDrawCall mDrawCall;

    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    // color.a, not clamped (as in NGUI 3.5).
    public float alpha
    {
        get { return mColor.a; }
        set { mColor.a = value; }
    }

    public Pivot pivot
    {
        get { return mPivot; }
        set { mPivot = value; }
    }

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }

    public int width
    {
        get { return mWidth; }
        set { mWidth = value; }
    }

    // The draw call that renders this widget; it keeps the shader values scripts set on it.
    public UIDrawCall drawCall
    {
        get
        {
            if (mDrawCall == null) mDrawCall = gameObject.AddComponent<UIDrawCall>();
            return mDrawCall;
        }
    }

    public void SetDimensions(int w, int h)
    {
        mWidth = w;
    }

    // Sizes the widget to its art; without art the size stays.
    public virtual void MakePixelPerfect()
    {
    }
}
