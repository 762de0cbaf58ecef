/*
 * Requests the mailbox contents; the body carries only the base account and session ids.
 */
using System.IO;

namespace GameNetwork
{
    public class CMMailBox : CMPlayerMessage
    {
        public int count;

        public CMMailBox()
        {
            msgId = CM_PROTOCOL.CM_MAILBOX;
        }

        public override void writeToStream(Stream stream)
        {
            base.writeToStream(stream);
        }
    }
}
