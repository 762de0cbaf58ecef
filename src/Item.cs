/*
 * Base list entry for NGUI pages. On Awake it clones the shared static highLight prefab as a
 * hidden child and lays it over the background sprite. It then makes sure an LSDraggableItem is
 * attached and calls the virtual Init hook for subclasses. A press shows the highlight and a
 * release hides it, while btnMode swaps the background between the normal and gray sprites.
 */
using UnityEngine;

public class Item : MonoBehaviour
{
    protected static readonly Vector3 itemEffectPos = new Vector3(-226f, -3f, -74f);
    protected static readonly string itemNormal = "fuben_normal";
    protected static readonly string itemGray = "advancedFuben_disabled";
    public static string itemFunction = null;
    public static GameObject highLight = null;
    protected static Vector3 localPosition = new Vector3(-218f, 2f, -24f);
    private ItemBtnMode _btnMode;
    public UISprite bkGnd;
    protected GameObject itemHighLight;

    protected void Awake()
    {
        this.itemHighLight = NGUITools.AddChild(base.gameObject, highLight);
        if (this.bkGnd != null)
        {
            Transform bkGndTransform = this.bkGnd.GetComponent<Transform>();
            Transform highLightTransform = this.itemHighLight.GetComponent<Transform>();
            // The highlight sits 14 units further toward negative z than the background and is
            // sized from the background's local scale, truncated to whole pixels.
            highLightTransform.localPosition = new Vector3(0f, 0f, -14f) + bkGndTransform.localPosition;
            this.itemHighLight.GetComponent<UITexture>().SetDimensions((int) bkGndTransform.localScale.x, (int) bkGndTransform.localScale.y);
        }
        NGUITools.SetActive(this.itemHighLight, false);
        if (base.gameObject.GetComponent<LSDraggableItem>() == null)
        {
            base.gameObject.AddComponent<LSDraggableItem>();
        }
        // Init runs last, so subclasses can rely on the highlight child and the drag component
        // already existing.
        this.Init();
    }

    private void CancelHighLight()
    {
        if (this.itemHighLight != null)
        {
            NGUITools.SetActive(this.itemHighLight, false);
        }
    }

    protected virtual void Init()
    {
    }

    private void HighLight()
    {
        if (this.itemHighLight != null)
        {
            NGUITools.SetActive(this.itemHighLight, true);
        }
    }

    private void OnPress(bool pressed)
    {
        if (pressed)
        {
            this.HighLight();
        }
        else
        {
            this.CancelHighLight();
        }
    }

    public ItemBtnMode btnMode
    {
        get
        {
            return this._btnMode;
        }
        // Only HighLight uses the normal sprite; every other mode, including DarkLight, shows the
        // gray one.
        set
        {
            if (value == ItemBtnMode.HighLight)
            {
                this.bkGnd.spriteName = itemNormal;
            }
            else
            {
                this.bkGnd.spriteName = itemGray;
            }
            this._btnMode = value;
        }
    }
}
