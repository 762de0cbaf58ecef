// Replacement for NGUI: UICamera.currentTouch, the touch being processed; the host sets pos before sending OnPress/OnClick.
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public class MouseOrTouch
    {
        public Vector2 pos;
    }

    public static MouseOrTouch currentTouch = new MouseOrTouch();
}
