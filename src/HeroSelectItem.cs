/*
 * Hero selection row. Assigning heroInfo fills the icon, stats, name, job and governing cost, and
 * turns that cost red when it exceeds HeroSelectPage.remainingGoverning.
 */
using UnityEngine;

public class HeroSelectItem : HeroHeadItem {
	
	public UILabel label;
	public UIToggle check;
	public GameObject blackMask;
	public UILabel atkLabel;
	public UILabel defLabel;
	public UILabel hpLabel;
	public UILabel governingLabel;
	[HideInInspector]
	public int heroId;
	[HideInInspector]
	public int itemIndex;
	
	private MessageReceiver _headIconClickMessageReceiver;
	
	public HeroInfo heroInfo
	{
		set{
			_heroInfo = value;
			headIcon.heroInfo = _heroInfo;
			defLabel.text = _heroInfo.defencePoint.ToString();
			atkLabel.text = _heroInfo.attackPoint.ToString();
			hpLabel.text = _heroInfo.HP.ToString();
			label.text = _heroInfo.name;
			jobSprite.spriteName = Job2Sprite(_heroInfo.cardData.job);
			governingLabel.text = _heroInfo.governing.ToString();
			// The setter only turns the label red and never back, so reused rows need
			// CheckGoverning to restore white.
			if(_heroInfo.governing > HeroSelectPage.remainingGoverning){
				governingLabel.color = Color.red;
			}
		}
		get{return _heroInfo;}
	}
	
	public void CheckGoverning(){
		// For example, a cost of 12 against 10 remaining is red, and 8 against 10 is white.
		if(_heroInfo.governing > HeroSelectPage.remainingGoverning){
			governingLabel.color = Color.red;
		}else{
			governingLabel.color = Color.white;
		}
	}
}
