/*
 * Resumes a fight by writing the base ids and then the nested embattle, which adds its own id
 * header and five slot bytes.
 */
using System.IO;

namespace GameNetwork
{
    public class CMContinueFight : CMPlayerMessage
    {
        //继续战斗
        public CMEmbattle embattle;

        public CMContinueFight()
        {
            msgId = CM_PROTOCOL.CM_RESUMFIGHT;
        }

        public override void writeToStream(Stream stream)
        {
            base.writeToStream(stream);
            embattle.writeToStream(stream);
        }
    }
} 
