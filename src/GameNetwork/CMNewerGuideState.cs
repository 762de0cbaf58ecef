/*
 * Queries the tutorial state with a body holding only the base account and session ids.
 */
using System.IO;

namespace GameNetwork
{
    public class CMNewerGuideState : CMPlayerMessage
    {
        public CMNewerGuideState()
        {
            msgId = CM_PROTOCOL.CM_NEWGUIDESTATE;
        }

        public override void writeToStream(Stream stream)
        {
            base.writeToStream(stream);
        }
    }
} 
