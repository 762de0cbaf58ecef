/*
 * Queries the money purchase state, sending no fields beyond the base account and session ids.
 */
using System.IO;

namespace GameNetwork
{
    public class CMBuyMoneyState : CMPlayerMessage
    {
        public CMBuyMoneyState()
        {
            msgId = CM_PROTOCOL.CM_BUYMONEYSTATE;
        }

        public override void writeToStream(Stream stream)
        {
            base.writeToStream(stream);
        }
    }
} 
