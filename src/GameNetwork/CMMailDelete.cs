/*
 * Deletes one mail, writing the mail id given to the constructor as a four-byte int after the base
 * ids.
 */
using System.IO;

namespace GameNetwork
{
    public class CMMailDelete : CMPlayerMessage
    {
        private int _mailId;

        public CMMailDelete(int mailId)
        {
            msgId = CM_PROTOCOL.CM_MAIL_DELETE;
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
