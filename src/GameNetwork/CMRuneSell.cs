/*
 * Sells runes by writing an int count followed by each rune uid, after the account and session
 * ids.
 */
using System.IO;
using System.Text;

namespace GameNetwork
{
    public class CMRuneSell : CMPlayerMessage
    {
        private int[] _sellUids;

        public CMRuneSell(int[] sellUids)
        {
            msgId = CM_PROTOCOL.CM_RUNESELL;
            _sellUids = sellUids;
        }

        public override void writeToStream(Stream stream)
        {
            base.writeToStream(stream);
            BinaryWriter writer = new BinaryWriter(stream, Encoding.Unicode);

            // With no array, the message ends after a zero count, which is the same bytes an empty
            // array would give.
            if (_sellUids == null)
            {
                writer.Write((int)0);
                return;
            }
            writer.Write(_sellUids.Length);
            foreach (int uid in _sellUids)
            {
                writer.Write(uid);
            }
        }
    }
}
