/*
 * Requests a gold card draw, sending count as one byte after the account and session ids.
 */
using System.IO;

namespace GameNetwork
{
    public class CMGoldCardDraw : CMPlayerMessage
    {
        public int count;

        public CMGoldCardDraw()
        {
            msgId = CM_PROTOCOL.CM_DRAWGOLDCARD;
        }

        public override void writeToStream(Stream stream)
        {
            base.writeToStream(stream);
            BinaryWriter writer = new BinaryWriter(stream);

            // Counts above 255 wrap, so 256 is sent as 0.
            writer.Write((byte)count);
        }
    }
} 
