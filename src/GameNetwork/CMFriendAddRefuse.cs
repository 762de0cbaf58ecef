/*
 * Declines a pending friend request from the given player; the body is that player's id as a
 * four-byte int after the base ids.
 */
using System.IO;

namespace GameNetwork
{
    public class CMFriendAddRefuse : CMPlayerMessage
    {
        //添加拒绝
        public int targetPlayerId;

        public CMFriendAddRefuse(int friendId)
        {
            msgId = CM_PROTOCOL.CM_FRIENDADDREFUSE;
            targetPlayerId = friendId;
        }

        public override void writeToStream(Stream stream)
        {
            base.writeToStream(stream);
            BinaryWriter writer = new BinaryWriter(stream);

            writer.Write(targetPlayerId);
        }
    }
} 
