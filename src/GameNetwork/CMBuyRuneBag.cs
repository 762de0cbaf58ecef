/*
 * Asks to buy rune bag space, appending count as a 16-bit value after the base ids.
 */
using System.IO;

namespace GameNetwork
{
    public class CMBuyRuneBag : CMPlayerMessage
    {
        public int count;

        public CMBuyRuneBag()
        {
            msgId = CM_PROTOCOL.CM_BUYRUNEBAG;
        }

        public override void writeToStream(Stream stream)
        {
            base.writeToStream(stream);
            BinaryWriter writer = new BinaryWriter(stream);

            // Values outside -32768..32767 wrap; for example, 40000 becomes -25536.
            writer.Write((short)count);
        }
    }
}
