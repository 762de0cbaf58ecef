/*
 * Removes a friend by sending the target player's id as an int after the base ids.
 */
using System.IO;
using System.Text;

namespace GameNetwork
{
    public class CMFriendDel : CMPlayerMessage
    {
        //删除好友
        public int targetPlayerId;

        public CMFriendDel(int targetId)
        {
            msgId = CM_PROTOCOL.CM_FRIENDDEL;
            targetPlayerId = targetId;
        }

        public override void writeToStream(Stream stream)
        {
            base.writeToStream(stream);
            // The Unicode setting has no effect because only an int is written.
            BinaryWriter writer = new BinaryWriter(stream, Encoding.Unicode);

            writer.Write(targetPlayerId);
        }
    }
}
