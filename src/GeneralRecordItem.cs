/*
 * Row of four head icons with counters. Setting count3 decides whether the fourth head is coloured
 * and its label shown, which needs counts 0 to 2 all above zero. So count0 to count2 must be set
 * before count3 for the check to use current values. Start adds a draggable to each head plus
 * press and release messages that scale it. Init destroys the highlight object.
 */
using UnityEngine;

public class GeneralRecordItem : Item {
	
	public HeadIcon[] heads;
	public UILabel counter0;
	public UILabel counter1;
	public UILabel counter2;
	public UILabel counter3;
	public UILabel regLabel0;
	public UILabel regLabel1;
	public UILabel regLabel2;
	public UILabel regLabel3;
	
	[HideInInspector]
	public bool msgInitialized;
	
	[HideInInspector]
	public int exchangeCount;
	
	[HideInInspector]
	public int row;
	
	private int _count0;
	private int _count1;
	private int _count2;
	private int _count3;

	public int count0{
		get
		{
			return _count0;
		}
		set
		{
			_count0 = value;
			counter0.text = _count0.ToString();
		}
	}

	public int count1{
		get
		{
			return _count1;
		}
		set
		{
			_count1 = value;
			counter1.text = _count1.ToString();
		}
	}
	
	public int count2{
		get
		{
			return _count2;
		}
		set
		{
			_count2 = value;
			counter2.text = _count2.ToString();
		}
	}
	
	public int count3{
		get
		{
			return _count3;
		}
		set
		{
			_count3 = value;
			if(_count3 > 0){
			}else{
				Refresh(heads[3].gameObject);
			}
			counter3.text = _count3.ToString();
			
			// Switching the object off and on runs its disable and enable handlers again.
			Refresh(heads[3].gameObject);
			
			//legendary ready
			if(count0 > 0 && count1 > 0 && count2 > 0){
				heads[3].isMono = false;
				NGUITools.SetActive(regLabel3.gameObject, true);
				regLabel3.SendMessage(LSString.StartEffect);
			}else{
				heads[3].isMono = true;
				NGUITools.SetActive(regLabel3.gameObject, false);
			}
			// Refreshes again after the mono state and label have changed.
			Refresh(heads[3].gameObject);
		}
	}
	
	private void Refresh (GameObject go) {
		NGUITools.SetActive(go, false);
		NGUITools.SetActive(go, true);
	}
	
	protected override void Init ()
	{
		// Destroys the highlight's whole GameObject, not just the component.
		Destroy(itemHighLight.gameObject);
	}
	void Start () {
		// heads must hold at least four icons.
		for(int i=0; i<4; i++){
			heads[i].click2ShowInfo = false;
			// A draggable is added only when the head lacks one.
			if(!heads[i].GetComponent<LSDraggableItem>()){
				heads[i].gameObject.AddComponent<LSDraggableItem>();
			}
			// Each head gets three new UIButtonMessage components every time Start runs. The first
			// sends EnableItemClick to the head itself on press.
			UIButtonMessage msg = heads[i].gameObject.AddComponent<UIButtonMessage>();
			msg.functionName = "EnableItemClick";
			msg.target = heads[i].gameObject;
			msg.trigger = UIButtonMessage.Trigger.OnPress;
			
			msg = heads[i].gameObject.AddComponent<UIButtonMessage>();
			msg.target = gameObject;
			msg.functionName = "OnHeadIconPressed";
			msg.trigger = UIButtonMessage.Trigger.OnPress;
			msg = heads[i].gameObject.AddComponent<UIButtonMessage>();
			msg.target = gameObject;
			msg.functionName = "OnHeadIconReleased";
			msg.trigger = UIButtonMessage.Trigger.OnRelease;
		}
	}
	
	private void OnHeadIconPressed(GameObject go){
		HeadIcon head = go.GetComponent<HeadIcon>();
		// Only a coloured head grows to 1.1 scale when pressed.
		if(!head.isMono){
			go.GetComponent<Transform>().localScale = new Vector3(1.1f,1.1f,1f);
		}
	}
	
	private void OnHeadIconReleased(GameObject go){
		// Release always restores unit scale, whether or not the press enlarged it.
		go.GetComponent<Transform>().localScale = new Vector3(1f, 1f, 1f);
	}
}
