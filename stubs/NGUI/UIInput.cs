// Replacement for NGUI: UIInput; value and the obsolete text are one value.
using UnityEngine;

public class UIInput : MonoBehaviour
{
    string mValue = "";

    public string value
    {
        get { return mValue; }
        set { mValue = value ?? ""; }
    }

    public string text
    {
        get { return this.value; }
        set { this.value = value; }
    }
}
