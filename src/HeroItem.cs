using UnityEngine;

/// <summary>
/// Hero list row. Assigning heroInfo fills the icon, stat labels, job sprite and lock icon. A
/// head-icon click goes to a receiver set through SetHeadIconClickListener.
/// </summary>
public class HeroItem : HeroHeadItem {
	
	[System.Serializable]
	public class HeroItemInfo{
		public UISprite lockIcon;
		public UISprite icon;
		public UILabel heroName;
		public UILabel gongjiliLabel;
		public UILabel fangyuliLabel;
		public UILabel xueliangLabel;
		public UILabel dengjiLabel;
		public UISprite frame;
	}
	
	public HeroItemInfo itemInfo;

	private MessageReceiver _headIconClickMessageReceiver;
	public void SetHeadIconClickListener(MessageReceiver receiver)
	{
		_headIconClickMessageReceiver = receiver;
	}
	
	private void OnHeadIconClick(GameObject sender)
	{
		// The click is dropped while no receiver is registered.
		if(_headIconClickMessageReceiver != null){
			_headIconClickMessageReceiver.Send(sender);
		}
	}
	
	public HeroInfo heroInfo
	{
		set{
			// Needs a non-null hero and the headIcon created in Init.
			_heroInfo = value;
			headIcon.heroInfo = _heroInfo;
			itemInfo.fangyuliLabel.text = _heroInfo.defencePoint.ToString();
			itemInfo.gongjiliLabel.text = _heroInfo.attackPoint.ToString();
			itemInfo.heroName.text = _heroInfo.name;
			itemInfo.xueliangLabel.text = _heroInfo.HP.ToString();

			jobSprite.spriteName = Job2Sprite(_heroInfo.cardData.job);
			// The lock icon is shown exactly when GameDataManager reports the hero id as locked.
			if(PersistentData.GameDataManager.IsLocked(_heroInfo.heroId)){
				NGUITools.SetActive(itemInfo.lockIcon.gameObject, true);
			}else{
				NGUITools.SetActive(itemInfo.lockIcon.gameObject, false);
			}
		}
		get{ return _heroInfo;}
	}
}
