/*
 * Requests a card draw of count cards, with the count packed into one byte after the base ids.
 */
using System.IO;

namespace GameNetwork
{
    public class CMCardDraw : CMPlayerMessage
    {
        public int count;

        public CMCardDraw()
        {
            msgId = CM_PROTOCOL.CM_DRAWCARD;
        }

        public override void writeToStream(Stream stream)
        {
            base.writeToStream(stream);
            BinaryWriter writer = new BinaryWriter(stream);

            // Only 0..255 fit, so 256 would be sent as 0.
            writer.Write((byte)count);
        }
    }
}
