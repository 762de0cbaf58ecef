/*
 * Friend-request row. Init creates a head icon from headIconPrefab at headIconPosition and routes
 * its clicks to OnHeadIconClick. Assigning friend fills the labels and the icon, so it has to
 * follow Init. Agree, refuse and head-icon clicks are each passed to a MessageReceiver registered
 * through the matching Set*Listener method, and nothing happens while none is registered.
 */
using UnityEngine;

public class FriendAddItem : Item {
	
	public HeadIcon headIconPrefab;
	public Vector3 headIconPosition;
	
	public UILabel nameLabel;
	public UILabel levelLabel;
	public UILabel loginLabel;
	
	private HeadIcon _headIcon;
	
	private Friend _friend;
	public Friend friend {
		get { return _friend; }
		set {
			_friend = value;
			
			nameLabel.text = _friend.friendName;
			
			// For an offline friend, level and login text are blanked and only the name stays.
			if(_friend.isLogin){
				levelLabel.text = string.Format(StringResource.LABEL_FRIEND_LEVEL, _friend.friendLevel);
				loginLabel.text = _friend.GetLoginTimeString();
			}else{
				levelLabel.text = string.Empty;
				loginLabel.text = string.Empty;
			}
			
			// _headIcon exists only after Init has run.
			_headIcon.heroInfo = _friend.heroInfo;			
		}
	}
	
	protected override void Init ()
	{
		// The icon is made from the prefab instead of the base class setup, and Init does not call
		// base.Init.
		GameObject go = NGUITools.AddChild(gameObject, headIconPrefab.gameObject);
		go.transform.localPosition = headIconPosition;
		_headIcon = go.GetComponent<HeadIcon>();
		
		// An existing UIButtonMessage on the prefab is reused so that only one is added.
		UIButtonMessage msg = go.GetComponent<UIButtonMessage>();
		if(msg == null){
			msg = go.AddComponent<UIButtonMessage>();
		}
		msg.target = gameObject;
		msg.functionName = "OnHeadIconClick";
		
		// Removing the icon's own UIPanel makes the enclosing panel draw its widgets. Destroy
		// takes effect at the end of the frame.
		UIPanel panel = _headIcon.GetComponent<UIPanel>();
		if(panel){
			Destroy(panel);
		}
	}
	
	private MessageReceiver _agreeClickMessageReceiver;
	public void SetAgreeClickListener(MessageReceiver receiver)
	{
		_agreeClickMessageReceiver = receiver;
	}
	
	private MessageReceiver _refuseClickMessageReceiver;
	public void SetRefuseClickListener(MessageReceiver receiver)
	{
		_refuseClickMessageReceiver = receiver;
	}

	private MessageReceiver _headIconClickMessageReceiver;
	public void SetHeadIconClickListener(MessageReceiver receiver)
	{
		_headIconClickMessageReceiver = receiver;
	}
	
	private void OnAgreeClick()
	{
		if(_agreeClickMessageReceiver != null){
			// Agree and refuse pass the row's gameObject, while the head-icon click passes the
			// icon that sent it.
			_agreeClickMessageReceiver.Send(gameObject);
		}
	}
	
	private void OnRefuseClick()
	{
		if(_refuseClickMessageReceiver != null){
			_refuseClickMessageReceiver.Send(gameObject);
		}
	}


	private void OnHeadIconClick(GameObject sender)
	{
		if(_headIconClickMessageReceiver != null){
			_headIconClickMessageReceiver.Send(sender);
		}
	}
}
