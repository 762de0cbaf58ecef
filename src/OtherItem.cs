/*
 * List entry driven by an OtherPage.ItemInfo. The setter shows its optional icon sprite and its
 * text. A click sends the info's functionName to eventReceiver with this entry as the argument.
 * Assigning null leaves the current display unchanged.
 */
using UnityEngine;

public class OtherItem : Item
{
    public UISprite icon;
    public UILabel textLabel;
    public GameObject operateFlag;
    private OtherPage.ItemInfo _itemInfo;
    public GameObject eventReceiver;

    public OtherPage.ItemInfo itemInfo
    {
        get
        {
            return this._itemInfo;
        }
        set
        {
            this._itemInfo = value;
            if (this._itemInfo != null)
            {
                // A null or empty sprite name disables the icon.
                if (string.IsNullOrEmpty(this._itemInfo.iconSpriteName))
                {
                    if (this.icon != null)
                    {
                        this.icon.enabled = false;
                    }
                }
                else
                {
                    this.icon.enabled = true;
                    this.icon.spriteName = this._itemInfo.iconSpriteName;
                }
                this.textLabel.text = this._itemInfo.text;
            }
        }
    }

    protected override void Init()
    {
        this.operateFlag.SetActive(false);
    }

    private void OnClick()
    {
        // A click does nothing without a receiver, an info object and a non-empty function name.
        if (this.eventReceiver && (this._itemInfo != null))
        {
            if (!string.IsNullOrEmpty(this._itemInfo.functionName))
            {
                this.eventReceiver.SendMessage(this._itemInfo.functionName, this);
            }
        }
    }

    public void SetOperateFlagVisible(bool v)
    {
        this.operateFlag.SetActive(v);
    }
}
