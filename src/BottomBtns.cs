/*
 * Makes its object a bottom-bar button that forwards press, release, touch-out and drag events to
 * GameGUI's object. It also exposes the button's horizontal position and sprite layering to
 * whatever drives it. Start must run before the other members are used, because it caches the
 * transform and finds the Art and Background sprites. The resting x recorded in Start can be read
 * or replaced through steadyPosX.
 */
using UnityEngine;

public class BottomBtns : MonoBehaviour
{

    Transform trans;
    float steadyPosX2 = 0;

    UISprite artSprite;
    [HideInInspector]
    public UISprite bkSprite;

    /// <summary>
    /// Shared by all instances: the first Start that finds a nonzero depth records it, and
    /// RecoverDepth on any instance restores that shared pair.
    /// </summary>
    static int artSpriteInitDepth = 0;
    static int bkSpriteInitDepth = 0;

    void Start()
    {
        this.trans = GetComponent<Transform>();
        steadyPosX2 = this.trans.localPosition.x;
        UIButtonMessage uiBtnMsg = gameObject.AddComponent<UIButtonMessage>();
        uiBtnMsg.target = GameGUI.instance.gameObject;
        uiBtnMsg.trigger = UIButtonMessage.Trigger.OnPress;
        uiBtnMsg.functionName = "OnBottomBtnPressed";

        uiBtnMsg = gameObject.AddComponent<UIButtonMessage>();
        uiBtnMsg.target = GameGUI.instance.gameObject;
        uiBtnMsg.trigger = UIButtonMessage.Trigger.OnRelease;
        uiBtnMsg.functionName = "OnBottomBtnReleased";

        uiBtnMsg = gameObject.AddComponent<UIButtonMessage>();
        uiBtnMsg.target = GameGUI.instance.gameObject;
        uiBtnMsg.trigger = UIButtonMessage.Trigger.OnMouseOut;
        uiBtnMsg.functionName = "OnTouchOut";
        // This local array hides the trans field, which is why the field was assigned through
        // this.trans above.
        Transform[] trans = GetComponentsInChildren<Transform>();
        for (int i = 0; i < trans.Length; i++)
        {
            if ("Art" == trans[i].name)
            {
                artSprite = trans[i].GetComponent<UISprite>();
                if (artSpriteInitDepth == 0)
                    artSpriteInitDepth = artSprite.depth;
            }
            else if ("Background" == trans[i].name)
            {
                bkSprite = trans[i].GetComponent<UISprite>();
                if (bkSpriteInitDepth == 0)
                    bkSpriteInitDepth = bkSprite.depth;
            }
        }
    }

    public void ResetSteadyPosX()
    {
        steadyPosX = trans.localPosition.x;
    }

	void OnDrag(Vector2 delta)
	{
        // The delta arrives in screen pixels and is forwarded in the units returned by
        // GameGUI.ScreenToUI, keeping only x and y.
        Vector3 vec = GameGUI.ScreenToUI(new Vector3(delta.x,delta.y));
        delta.x = vec.x;
        delta.y = vec.y;
        GameGUI.instance.SendMessage("OnBottomBtnDragged", delta);
	}
    public float localPosX
    {
        get { return trans.localPosition.x; }
        set {
            Vector3 v3 = trans.localPosition;
            v3.x = value;
            trans.localPosition = v3;
        }
    }

    public float steadyPosX
    {
        get { return steadyPosX2; }
        set { steadyPosX2 = value; }
    }

    public void AddSpriteDepth()
    {
        // The values 5 and 6 keep the art drawn one step above its own background.
        bkSprite.depth = 5;
        artSprite.depth = 6;
    }

    public void RecoverDepth()
    {
        bkSprite.depth = bkSpriteInitDepth;
        artSprite.depth = artSpriteInitDepth;
    }
}
