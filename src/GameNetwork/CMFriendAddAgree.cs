/*
 * Accepts a pending friend request from the given player, sending that player's id as an int after
 * the account and session ids.
 */
using System.IO;

namespace GameNetwork
{
    public class CMFriendAddAgree : CMPlayerMessage
    {
        //添加同意
        public int targetPlayerId;

        public CMFriendAddAgree(int friendId)
        {
            msgId = CM_PROTOCOL.CM_FRIENDADDAGREE;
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
