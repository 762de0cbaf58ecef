/*
 * Friend list row built on HeroHeadItem. Assigning friend fills the labels and the inherited head
 * icon. Delete and head-icon clicks go to receivers set through the listener methods, and are
 * ignored while none is set.
 */
using UnityEngine;

public class FriendListItem : HeroHeadItem {
	
	public UILabel nameLabel;
	public UILabel levelLabel;
	public UILabel loginLabel;

	private Friend _friend;
	public Friend friend
	{
		get {return _friend;}
		set
		{
			_friend = value;
			nameLabel.text = _friend.friendName;
			// An offline friend shows only the name, with level and login text blanked.
			if(_friend.isLogin){
				levelLabel.text = string.Format(StringResource.LABEL_FRIEND_LEVEL, _friend.friendLevel);
				loginLabel.text = _friend.GetLoginTimeString();
			}else{
				levelLabel.text = string.Empty;
				loginLabel.text = string.Empty;
			}
			// headIcon comes from base.Init, so friend must be assigned after Init.
			headIcon.heroInfo = _friend.heroInfo;
		}
	}
	
	protected override void Init ()
	{
		// The base call creates headIcon, and the wiring below depends on it.
		base.Init ();
		
		// Reuses an existing UIButtonMessage on the icon, otherwise adds one, and points it at
		// this row's OnHeadIconClick.
		UIButtonMessage msg = headIcon.GetComponent<UIButtonMessage>();
		if(msg == null){
			msg = headIcon.gameObject.AddComponent<UIButtonMessage>();
		}
		msg.target = gameObject;
		msg.functionName = "OnHeadIconClick";
	}
	
	private MessageReceiver _deleteClickMessageReceiver;
	public void SetDeleteClickListener(MessageReceiver receiver)
	{
		_deleteClickMessageReceiver = receiver;
	}

	private MessageReceiver _headIconClickMessageReceiver;
	public void SetHeadIconClickListener(MessageReceiver receiver)
	{
		_headIconClickMessageReceiver = receiver;
	}
	
	private void OnDeleteClick()
	{
		if(_deleteClickMessageReceiver != null){
			_deleteClickMessageReceiver.Send(gameObject);
		}
	}

	/// <summary>
	/// sender is the head icon's object, not the row.
	/// </summary>
	private void OnHeadIconClick(GameObject sender)
	{
		if(_headIconClickMessageReceiver != null){
			_headIconClickMessageReceiver.Send(sender);
		}
	}
}
