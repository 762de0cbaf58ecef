// Replacement for NGUI: UILabel (text and the obsolete lineWidth = width).
public class UILabel : UIWidget
{
    string mText = "";

    public string text
    {
        get { return mText; }
        set { mText = value ?? ""; }
    }

    public int lineWidth
    {
        get { return width; }
        set { width = value; }
    }
}
