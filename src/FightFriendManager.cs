/*
 * Keeps the friends offered as fight helpers: the list is requested from the server only while it
 * is empty, replaced by SetFriendData, and shrinks as Remove drops each friend used in a fight.
 * GetAt builds a FriendHeroInfo, looking up the card template only when the friend has a card.
 */
using System.Collections.Generic;
using GameNetwork;

// 战斗助战好友
public class FightFriendManager
{
    public struct FriendData
    {
        public int playerId;
        public string playerName;
        public int playerLevel;
        public bool isFriend;
        public int friendPoint;
        public CardInfo card;
    }

    List<FriendData> _friends = new List<FriendData>();

    // 没有助战好友时向服务器请求(CMFightFriends), r会收到结果, 返回true; 已有时返回false
    public bool UpdateFightFriends(EventReceiver r)
    {
        if (_friends.Count > 0)
        {
            return false;
        }
        Server.instance.Send(new CMFightFriends(), r);
        return true;
    }

    public void SetFriendData(FriendData[] friends)
    {
        _friends.Clear();
        if (friends != null)
        {
            _friends.AddRange(friends);
        }
    }

    public int GetFriendCount()
    {
        return _friends.Count;
    }

    public FriendHeroInfo GetAt(int index)
    {
        FriendData fd = _friends[index];
        Data.CardData cd = fd.card == null ? null : DAO.CardTable.GetCardData(fd.card.cardId);
        return new FriendHeroInfo(fd, cd);
    }

    // 本次战斗用过的好友
    public void Remove(int friendPlayerId)
    {
        // Removes every entry with that player id; an id not in the list changes nothing.
        _friends.RemoveAll(fd => fd.playerId == friendPlayerId);
    }
}
