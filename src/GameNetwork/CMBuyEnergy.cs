/*
 * Sends a buy-energy request whose payload is just the account and session ids from the base
 * class.
 */
using System.IO;

namespace GameNetwork
{
    //购买体力
    public class CMBuyEnergy : CMPlayerMessage
    {
        public CMBuyEnergy()
        {
            msgId = CM_PROTOCOL.CM_BUYENERGY;
        }

        public override void writeToStream(Stream stream)
        {
            base.writeToStream(stream);
        }
    }
} 
