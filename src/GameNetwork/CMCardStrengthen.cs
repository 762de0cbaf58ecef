/*
 * Requests strengthening a card, sending its uid as an int and strType narrowed to a single byte.
 */
using System.IO;
using System.Text;

namespace GameNetwork
{
    public class CMCardStrengthen : CMPlayerMessage
    {
        public int cardUid;
        public int strType;

        public CMCardStrengthen()
        {
            msgId = CM_PROTOCOL.CM_CARDSTRENGTHEN;
        }

        public override void writeToStream(Stream stream)
        {
            base.writeToStream(stream);
            BinaryWriter writer = new BinaryWriter(stream, Encoding.Unicode);

            writer.Write(cardUid);
            // A strType above 255 keeps only its low byte, so 260 is sent as 4.
            writer.Write((byte)strType);
        }
    }
}
