/*
 * Requests the friend list with an empty body after the base ids.
 */
using System.IO;

namespace GameNetwork
{
    public class CMFriendList : CMPlayerMessage
    {
        public CMFriendList()
        {
            msgId = CM_PROTOCOL.CM_FRIENDLIST;
        }

        public override void writeToStream(Stream stream)
        {
            base.writeToStream(stream);
        }
    }
}
