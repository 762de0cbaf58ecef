/*
 * Shows a mail's title. Only when the mail carries an item does it activate the icon object and
 * send it SetMailInfo, which MailItemIcon handles to draw that item.
 */
using GameNetwork;
using UnityEngine;

public class MailItem : MonoBehaviour
{
    private MailInfo _mailInfo;
    public UILabel label;
    public GameObject icon;

    public MailInfo mailInfo
    {
        get
        {
            return this._mailInfo;
        }
        set
        {
            this._mailInfo = value;
            this.label.text = this._mailInfo.title;
            this.icon.SetActive(this._mailInfo.hasItem);
            if (this._mailInfo.hasItem)
            {
                this.icon.SendMessage("SetMailInfo", this._mailInfo, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
