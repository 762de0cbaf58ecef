/*
 * Sends the read request for one mail, writing the constructor's mail id as a four-byte int after
 * the base account and session ids.
 */
using System.IO;

namespace GameNetwork
{
    public class CMMailRead : CMPlayerMessage
    {
        private int _mailId;

        public CMMailRead(int mailId)
        {
            msgId = CM_PROTOCOL.CM_MAIL_READ;
            _mailId = mailId;
        }

        public override void writeToStream(Stream stream)
        {
            base.writeToStream(stream);
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(_mailId);
        }
    }
}
