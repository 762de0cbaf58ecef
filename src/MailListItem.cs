/*
 * Fills a mailbox list entry with the title and a time-until-deletion text. It draws an attachment
 * or message icon through SendMessage and shows the delete button only once the mail has been
 * read.
 */
using GameNetwork;
using System;
using UnityEngine;

public class MailListItem : Item
{
    private MailInfo _mailInfo;
    public UILabel label;
    public UILabel deleteTimeLabel;
    public GameObject icon;
    public GameObject delBtn;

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
            this.deleteTimeLabel.text = string.Format(StringResource.LABEL_MAIL_REMAIN_TIME, this.secondsToString(this._mailInfo.remainSeconds));
            if (this._mailInfo.hasItem)
            {
                this.icon.SendMessage("SetMailInfo", this._mailInfo, SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                this.icon.SendMessage("SetMsg", SendMessageOptions.DontRequireReceiver);
            }
            NGUITools.SetActive(this.delBtn, this._mailInfo.hasRead);
        }
    }

    private string secondsToString(int seconds)
    {
        // Remaining time runs from now to the mail's deleteTime and is shown in the largest whole
        // unit above one. For example, 2.5 days gives '2' plus the days label and exactly 24 hours
        // gives '24' plus the hours label. Anything up to one minute, including a time already
        // passed, gives the less-than-a-minute text.
        TimeSpan span = this._mailInfo.deleteTime - DateTime.Now;
        if (span.TotalDays > 1.0)
        {
            return (((int) span.TotalDays).ToString() + StringResource.LABEL_DAYS);
        }
        if (span.TotalHours > 1.0)
        {
            return (((int) span.TotalHours).ToString() + StringResource.LABEL_HOURS);
        }
        if (span.TotalMinutes > 1.0)
        {
            return (((int) span.TotalMinutes).ToString() + StringResource.LABEL_MINUTES);
        }
        return StringResource.LABEL_MAIL_LESSMIN;
    }
}
