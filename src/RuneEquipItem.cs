/*
 * Hero row on the rune-equip screen that shows the hero's job, head, name and lock state. It
 * forwards head-icon clicks to a listener registered with SetHeadIconClickListener. Init wires the
 * head icon's UIButtonMessage to call OnHeadIconClick on this entry, and clicks are ignored until
 * a listener is set.
 */
using System;
using UnityEngine;

public class RuneEquipItem : HeroHeadItem
{
    public RuneIcon[] runeIcons;
    public RuneItemInfo itemInfo;
    private MessageReceiver _headIconClickMessageReceiver;

    protected override void Init()
    {
        if (Page.headIconPrefab == null)
        {
            // A missing head icon prefab is only logged, and Init carries on.
            Log_QL.Error("haha");
        }
        base.Init();
        // An existing UIButtonMessage is reused and retargeted rather than a second one being
        // added.
        UIButtonMessage btnMsg = this.headIcon.GetComponent<UIButtonMessage>();
        if (btnMsg == null)
        {
            btnMsg = this.headIcon.gameObject.AddComponent<UIButtonMessage>();
        }
        btnMsg.target = base.gameObject;
        btnMsg.functionName = "OnHeadIconClick";
        UIPanel panel = this.headIcon.GetComponent<UIPanel>();
        // The head icon's UIPanel is destroyed immediately rather than at the end of the frame.
        UnityEngine.Object.DestroyImmediate(panel);
    }

    private void OnButton(GameObject sender)
    {
    }

    private void OnHeadIconClick(GameObject sender)
    {
        if (this._headIconClickMessageReceiver != null)
        {
            this._headIconClickMessageReceiver.Send(sender);
        }
    }

    public void SetHeadIconClickListener(MessageReceiver receiver)
    {
        this._headIconClickMessageReceiver = receiver;
    }

    public HeroInfo heroInfo
    {
        get
        {
            return this._heroInfo;
        }
        set
        {
            this._heroInfo = value;
            this.jobSprite.spriteName = HeroHeadItem.Job2Sprite(this._heroInfo.cardData.job);
            this.headIcon.heroInfo = this._heroInfo;
            this.itemInfo.heroName.text = this._heroInfo.name;
            // The lock icon mirrors GameDataManager.IsLocked for this heroId on every assignment.
            if (PersistentData.GameDataManager.IsLocked(this._heroInfo.heroId))
            {
                NGUITools.SetActive(this.itemInfo.lockIcon.gameObject, true);
            }
            else
            {
                NGUITools.SetActive(this.itemInfo.lockIcon.gameObject, false);
            }
        }
    }

    [Serializable]
    public class RuneItemInfo
    {
        public UISprite lockIcon;
        public UILabel heroName;
        public UISprite frame;
    }
}
