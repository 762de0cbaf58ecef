// Replacement for NGUI: UIToggle; value and the obsolete isChecked are one value.
using UnityEngine;

public class UIToggle : MonoBehaviour
{
    public bool value;

    public bool isChecked
    {
        get { return value; }
        set { this.value = value; }
    }
}
