using System.IO;
using System.Text;

namespace GameNetwork
{
    public class CMRuneFragmentCombine : CMPlayerMessage
    {
        public int runeUid;

        public CMRuneFragmentCombine(int id)
        {
            msgId = CM_PROTOCOL.CM_RUNEFRAG_COMBINE;
            runeUid = id;
        }

        public override void writeToStream(Stream stream)
        {
            base.writeToStream(stream);
            BinaryWriter writer = new BinaryWriter(stream, Encoding.Unicode);

            // The body is just the rune uid as a 4-byte int, with no soul stone flag.
            writer.Write(runeUid);
        }
    }
}
