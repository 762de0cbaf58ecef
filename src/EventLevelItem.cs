/*
 * List entry for one event level. Assigning levelData fills the name and energy labels, and
 * remainClearCount shows or hides the remaining-clears label. A click sends this item by
 * SendMessage to a configured receiver.
 */
using UnityEngine;
using Data;

public class EventLevelItem : Item {
	public UILabel nameLabel;
	public UILabel energyLabel;
	public UILabel clearLabel;
	public UILabel remainLabel;
	
	public GameObject eventReceiver;
	public string functionName;

	private LevelData _levelData;
	public LevelData levelData{
		get{ return _levelData;}
		set{
			_levelData = value;
			nameLabel.text = _levelData.name;
			energyLabel.text = _levelData.energy.ToString();
		}
	}

	private int _remainClearCount;
	public int remainClearCount{
		get{ return _remainClearCount;}
		set{
			_remainClearCount = value;
			// Exactly zero switches the button to DarkLight, while positive values leave btnMode
			// as it was.
			if(value == 0){
				btnMode = ItemBtnMode.DarkLight;
			}
			// A negative count such as -1 hides the label, and zero or more shows it through the
			// format string.
			if(value < 0){
				remainLabel.enabled = false;
			}else{
				remainLabel.enabled = true;
				remainLabel.text = string.Format(StringResource.LABEL_LEVEL_REMAIN_COUNT, value);
			}
		}
	}
	void OnClick()
	{
		// Both a receiver and a method name are required, otherwise the click is dropped.
		if(!eventReceiver){
			return;
		}
		
		if(string.IsNullOrEmpty(functionName)){
			return;
		}
		
		eventReceiver.SendMessage(functionName, this);
	}
}
