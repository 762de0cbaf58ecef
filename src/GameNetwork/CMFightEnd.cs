/*
 * Signals the end of a fight, with no fields beyond the base account and session ids.
 */
using System.IO;

namespace GameNetwork
{
    public class CMFightEnd : CMPlayerMessage
    {
        public CMFightEnd()
        {
            msgId = CM_PROTOCOL.CM_FIGHTEND;
        }

        public override void writeToStream(Stream stream)
        {
            base.writeToStream(stream);
        }
    }
} 
