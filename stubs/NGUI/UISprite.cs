// Replacement for NGUI: UISprite (spriteName, atlas).
public class UISprite : UIWidget
{
    string mSpriteName;
    UIAtlas mAtlas;

    public string spriteName
    {
        get { return mSpriteName; }
        set { mSpriteName = value; }
    }

    // No atlas assets are shipped: a sprite without one gets an empty atlas of its own.
    public UIAtlas atlas
    {
        get
        {
            if (mAtlas == null) mAtlas = gameObject.AddComponent<UIAtlas>();
            return mAtlas;
        }
        set { mAtlas = value; }
    }
}
