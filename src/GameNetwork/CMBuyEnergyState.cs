/*
 * Queries the energy purchase state; nothing follows the account and session ids the base class
 * writes.
 */
using System.IO;

namespace GameNetwork
{
    public class CMBuyEnergyState : CMPlayerMessage
    {
        public CMBuyEnergyState()
        {
            msgId = CM_PROTOCOL.CM_BUYENERGYSTATE;
        }

        public override void writeToStream(Stream stream)
        {
            base.writeToStream(stream);
        }
    }
}
