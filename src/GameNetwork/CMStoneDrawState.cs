/*
 * Queries the stone draw state, sending no fields beyond the base account and session ids.
 */
using System.IO;

namespace GameNetwork
{
    public class CMStoneDrawState : CMPlayerMessage
    {
        public CMStoneDrawState()
        {
            msgId = CM_PROTOCOL.CM_STONEDRAWSTATE;
        }

        public override void writeToStream(Stream stream)
        {
            base.writeToStream(stream);
        }
    }
} 
