/*
 * Routes press, release and drag input on a list entry to the shared ScrollPage. Awake wires three
 * UIButtonMessage components to this object, and the calls they trigger are forwarded to
 * ScrollPage.instance. Dragging also sets the static itemFuncNotResponsable flag, which each new
 * press clears.
 */
using UnityEngine;

public class LSDraggableItem : MonoBehaviour
{
    private static readonly string func_OnItemReleased = "OnItemReleased";
    private static readonly string func_OnItemPressed = "OnItemPressed";

    private void Awake()
    {
        UIButtonMessage message = base.gameObject.AddComponent<UIButtonMessage>();
        message.target = base.gameObject;
        message.trigger = UIButtonMessage.Trigger.OnPress;
        message.functionName = "EnableItemClick";
        // Two OnPress messages are added: one clears the flag and the other forwards the press.
        message = base.gameObject.AddComponent<UIButtonMessage>();
        message.target = base.gameObject;
        message.trigger = UIButtonMessage.Trigger.OnRelease;
        message.functionName = func_OnItemReleased;
        message = base.gameObject.AddComponent<UIButtonMessage>();
        message.target = base.gameObject;
        message.trigger = UIButtonMessage.Trigger.OnPress;
        message.functionName = func_OnItemPressed;
    }

    private void EnableItemClick(GameObject go)
    {
        ScrollPage.itemFuncNotResponsable = false;
    }

    private void OnDrag(Vector2 delta)
    {
        // A single drag step longer than 5 screen units sets the flag, and it stays set until the
        // next press.
        if (delta.magnitude > 5f)
        {
            ScrollPage.itemFuncNotResponsable = true;
        }
        // Delta is converted from screen to UI units before the page moves by it.
        Vector3 vector = GameGUI.ScreenToUI(new Vector3(delta.x, delta.y));
        delta.x = vector.x;
        delta.y = vector.y;
        ScrollPage.instance.OnItemDragged(delta);
    }

    private void OnItemPressed()
    {
        ScrollPage.instance.SendMessage(func_OnItemPressed, SendMessageOptions.DontRequireReceiver);
    }

    private void OnItemReleased()
    {
        ScrollPage.instance.SendMessage(func_OnItemReleased, SendMessageOptions.DontRequireReceiver);
    }
}
