/// <summary>
/// 可助战的好友及其出战武将
/// </summary>
public class FriendHeroInfo
{
	public FightFriendManager.FriendData friendData;
	public HeroInfo heroInfo;

	/// <summary>
	/// Pairs a friend's data with a HeroInfo built from that friend's card.
	/// </summary>
	public FriendHeroInfo(FightFriendManager.FriendData friendData, Data.CardData cardData)
	{
		this.friendData = friendData;
		heroInfo = new HeroInfo(cardData);
	}
}
