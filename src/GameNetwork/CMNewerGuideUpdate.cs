/*
 * Reports tutorial progress, writing the step passed to the constructor as a four-byte int after
 * the base ids.
 */
using System.IO;

namespace GameNetwork
{
    public class CMNewerGuideUpdate : CMPlayerMessage
    {
        private int step;

        public CMNewerGuideUpdate(int step)
        {
            msgId = CM_PROTOCOL.CM_NEWGUIDEUPDATE;
            this.step = step;
        }

        public override void writeToStream(Stream stream)
        {
            base.writeToStream(stream);
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(step);
        }
    }
}
