/*
 * Stores accepted friends and requests sent to the player in one list, told apart by each record's
 * step value. Queries filter by step and build new Friend objects on each call; agree, refuse and
 * delete change the list in place and touch only records in the matching step.
 */
using System.Collections.Generic;
using GameNetwork.Data;

namespace DataManager
{
    // 好友和好友请求
    public class FriendManager
    {
        List<FriendInfo> _friends = new List<FriendInfo>();

        public void SetFriends(FriendInfo[] friends)
        {
            _friends.Clear();
            if (friends != null)
            {
                _friends.AddRange(friends);
            }
        }

        // 已添加的好友
        public Friend[] GetFriends()
        {
            return GetFriends(FriendInfo.Step.ACCEPT);
        }

        public int GetFriendCount()
        {
            return GetCount(FriendInfo.Step.ACCEPT);
        }

        // 别人发给我的好友请求
        public Friend[] GetAddFriends()
        {
            return GetFriends(FriendInfo.Step.TO_ME);
        }

        public int GetAddFriendCount()
        {
            return GetCount(FriendInfo.Step.TO_ME);
        }

        public void AgreeFriend(int friendId)
        {
            foreach (FriendInfo info in _friends)
            {
                // Every matching record is changed, so duplicate entries for one id all become
                // accepted.
                if (info.friendId == friendId && info.step == (int)FriendInfo.Step.TO_ME)
                {
                    info.step = (int)FriendInfo.Step.ACCEPT;
                }
            }
        }

        public void RefuseFriend(int friendId)
        {
            // Only pending requests to the player are removed; an accepted friend with the same id
            // stays.
            _friends.RemoveAll(info => info.friendId == friendId && info.step == (int)FriendInfo.Step.TO_ME);
        }

        public void DeleteFriend(int friendId)
        {
            // Only accepted friends are removed; a pending request from that id stays.
            _friends.RemoveAll(info => info.friendId == friendId && info.step == (int)FriendInfo.Step.ACCEPT);
        }

        Friend[] GetFriends(FriendInfo.Step step)
        {
            List<Friend> friends = new List<Friend>();
            foreach (FriendInfo info in _friends)
            {
                // step is stored as an int, so the enum is cast before comparing.
                if (info.step == (int)step)
                {
                    // Friend copies the record's fields, so edits to the returned objects do not
                    // reach _friends.
                    friends.Add(new Friend(info));
                }
            }
            return friends.ToArray();
        }

        int GetCount(FriendInfo.Step step)
        {
            int count = 0;
            foreach (FriendInfo info in _friends)
            {
                if (info.step == (int)step)
                {
                    ++count;
                }
            }
            return count;
        }
    }
}
