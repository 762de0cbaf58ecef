/*
 * Sends a friend request to the player whose id the constructor takes, written as a four-byte int
 * after the base ids.
 */
using System.IO;

namespace GameNetwork
{
    public class CMFriendAdd : CMPlayerMessage
    {
        public int targetPlayerId;

        public CMFriendAdd(int friendId)
        {
            msgId = CM_PROTOCOL.CM_FRIENDADD;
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
