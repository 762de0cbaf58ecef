/*
 * Head-icon list entry for picking a friend or stranger to fight beside, filled by assigning
 * friendHeroInfo.
 */
using UnityEngine;

public class FightFriendItem : HeroHeadItem
{
	public UILabel nameLabel;
	public UILabel levelLabel;
	public UILabel friendLabel;
	public UILabel strangerLabel;
	
	[HideInInspector]
	public FightFriendManager.FriendData friendData;

	[HideInInspector]
	public int playerId;

	private Data.CardData _cardData;

	/// <summary>
	/// Uses the _heroInfo field inherited from HeroHeadItem and hands the same value to the head
	/// icon created by the base Init.
	/// </summary>
	public HeroInfo heroInfo
	{
		get{return _heroInfo;}
		set
		{
			_heroInfo = value;
			headIcon.heroInfo = value;
		}
	}
	
	private FriendHeroInfo _friendHeroInfo;
	public FriendHeroInfo friendHeroInfo
	{
		get{return _friendHeroInfo;}
		set
		{
			_friendHeroInfo = value;
			// A null value only clears the hero on the icon, so the name, level and id keep
			// whatever they held before.
			if(_friendHeroInfo == null){
				heroInfo = null;
			}else{
				heroInfo = _friendHeroInfo.heroInfo;
				nameLabel.text = _friendHeroInfo.friendData.playerName;
				playerId = _friendHeroInfo.friendData.playerId;
				levelLabel.text = _friendHeroInfo.friendData.playerLevel.ToString();
				// Exactly one of the friend and stranger labels is enabled, chosen by isFriend.
				if(_friendHeroInfo.friendData.isFriend){
					friendLabel.enabled = true;
					strangerLabel.enabled = false;
				}else{
					friendLabel.enabled = false;
					strangerLabel.enabled = true;
				}
			}
		}
	}
}
