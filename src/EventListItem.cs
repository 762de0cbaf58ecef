/*
 * List entry for one event. Assigning eventInfo sets the remaining-time label, colours the state
 * and open-time labels by whether the event manager reports the event open, and writes the time
 * text from the same manager. A click sends this item by SendMessage to a configured receiver when
 * both receiver and method name are set.
 */
using UnityEngine;

public class EventListItem : Item {
	public UISprite bgSprite;
	public UILabel stateLabel;
	public UILabel remainTimeLabel;
	public UILabel openTimeLabel;
	public Color32 openColor;
	public Color32 closeColor;
	public Color32 openTimeColor;
	public Color32 closeTimeColor;

	public GameObject eventReceiver;
	public string functionName;
	
	public void Start()
	{
		
	}
	
	private GameNetwork.EventData _eventInfo;
	public GameNetwork.EventData eventInfo
	{
		get{return _eventInfo;}
		set
		{
			_eventInfo = value;
			// The remaining-time label is hidden for a negative remainTime or for event types 0
			// and 1, whatever their time.
			if(_eventInfo.remainTime < 0 || _eventInfo.eventType == 0 || _eventInfo.eventType == 1 ){
				remainTimeLabel.enabled = false;
			}else{
				remainTimeLabel.enabled = true;
				remainTimeLabel.text = string.Format(StringResource.LABEL_LEVEL_REMAIN_COUNT, _eventInfo.remainTime);
			}
			
			// checkOpen picks both the state text and the colour pair applied to the state and
			// open-time labels.
			if(GameManager.instance.eventManager.checkOpen(_eventInfo)){
				stateLabel.text = StringResource.LABEL_EVENT_OPENING;
				stateLabel.color = openColor;
				openTimeLabel.color = openTimeColor;
			}else{
				stateLabel.text = StringResource.LABEL_EVENT_CLOSED;
				stateLabel.color = closeColor;
				openTimeLabel.color = closeTimeColor;
			}
			// The time text is written in both the open and the closed case.
			openTimeLabel.text = GameManager.instance.eventManager.CalcRemainTime(_eventInfo);
		}
	}

	void OnClick()
	{
		if(!eventReceiver){
			return;
		}
		
		if(string.IsNullOrEmpty(functionName)){
			return;
		}
		
		eventReceiver.SendMessage(functionName, this);
	}
}
