/*
 * Turns a server FriendInfo into a display object, taking the hero from the friend's own card when
 * one is sent, else from the card template by friendCardId. GetLoginTimeString shows onlineTime in
 * the largest whole unit above one.
 */
using System;
using GameNetwork.Data;

/// <summary>
/// 好友（或好友请求），由服务器下发的 FriendInfo 生成
/// </summary>
public class Friend
{
	public int friendId;
	public string friendName;
	public int friendLevel;
	public bool isLogin;
	public HeroInfo heroInfo;
	private int onlineTime;

	public Friend(FriendInfo info)
	{
		friendId = info.friendId;
		friendName = info.friendName;
		friendLevel = info.friendLevel;
		isLogin = info.isLogin;
		onlineTime = info.onlineTime;
		if (info.card != null) {
			heroInfo = new HeroInfo(new PersistentData.HeroData(info.card));
		}
		else {
			heroInfo = new HeroInfo(DAO.CardTable.GetCardData(info.friendCardId));
		}
	}

	public string GetLoginTimeString()
	{
		TimeSpan span = TimeSpan.FromSeconds(onlineTime);
		// Example: 90000 seconds is about 1.04 days and shows 1 day; exactly 86400 is not above
		// 1.0, so it shows 24 hours.
		if (span.TotalDays > 1.0) {
			return ((int)span.TotalDays).ToString() + StringResource.LABEL_DAYS;
		}
		if (span.TotalHours > 1.0) {
			return ((int)span.TotalHours).ToString() + StringResource.LABEL_HOURS;
		}
		return ((int)span.TotalMinutes).ToString() + StringResource.LABEL_MINUTES;
	}
}
