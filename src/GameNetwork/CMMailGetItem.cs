/*
 * Claims the items of one mail by sending its id as an int after the account and session ids.
 */
using System.IO;

namespace GameNetwork
{
    public class CMMailGetItem : CMPlayerMessage
    {
        private int _mailId;

        public CMMailGetItem(int mailId)
        {
            msgId = CM_PROTOCOL.CM_MAIL_GETITEM;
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
