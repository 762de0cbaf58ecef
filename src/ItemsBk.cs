/*
 * Forwards drag deltas, converted from screen to UI units, to the current ScrollPage as
 * OnItemDragged, doing nothing when none exists.
 */
using UnityEngine;
using Data;

public class ItemsBk : MonoBehaviour
{
    void OnDrag(Vector2 delta)
    {
        Vector3 deltaV3 = GameGUI.ScreenToUI(new Vector3(delta.x, delta.y));
        delta.x = deltaV3.x;
        delta.y = deltaV3.y;
        if (ScrollPage.instance)
        {
            ScrollPage.instance.SendMessage("OnItemDragged", delta, SendMessageOptions.DontRequireReceiver);
        }
    }
}
