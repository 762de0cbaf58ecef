/*
 * Undoes a card's strengthening; the body is the card uid as a four-byte int after the base ids.
 */
using System.IO;
using System.Text;

namespace GameNetwork
{
    public class CMCardUnStrengthen : CMPlayerMessage
    {
        public int cardUid;

        public CMCardUnStrengthen()
        {
            msgId = CM_PROTOCOL.CM_CARDUNSTRONGTHEN;
        }

        public override void writeToStream(Stream stream)
        {
            base.writeToStream(stream);
            // The encoding has no effect here because no string is written.
            BinaryWriter writer = new BinaryWriter(stream, Encoding.Unicode);

            writer.Write(cardUid);
        }
    }
}
