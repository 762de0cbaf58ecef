/*
 * Asks to buy card bag space, sending count after the base account and session ids.
 */
using System.IO;

namespace GameNetwork
{
    public class CMBuyCardBag : CMPlayerMessage
    {
        public int count;

        public CMBuyCardBag()
        {
            msgId = CM_PROTOCOL.CM_BUYCARDBAG;
        }

        public override void writeToStream(Stream stream)
        {
            base.writeToStream(stream);
            BinaryWriter writer = new BinaryWriter(stream);
            // count is cut to 16 bits, so 70000 goes out as 4464.
            writer.Write((short)count);
        }
    }
} 
