using UnityEngine;

/// <summary>
/// The one-button dialog of GameGUI.ShowMessageDialog: a click on it closes it and calls onOk.
/// </summary>
public class MessageDialog : MonoBehaviour
{
    public string text;
    public string buttonText;
    public MessageReceiver onOk;

    void Awake()
    {
        // The click on this object is routed to OnOkClick.
        UIButtonMessage msg = gameObject.AddComponent<UIButtonMessage>();
        msg.target = gameObject;
        msg.functionName = "OnOkClick";
    }

    void OnOkClick()
    {
        // Unity defers Destroy to the end of the frame, so onOk still runs.
        Destroy(gameObject);
        if (onOk != null)
        {
            onOk.Send();
        }
    }
}
