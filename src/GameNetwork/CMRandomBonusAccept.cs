/*
 * Requests a random event bonus draw; the body stops after the base account and session ids.
 */
using System.IO;

/**
 * GS对CL的请求活动抽奖
 */

namespace GameNetwork
{
    public class CMRandomBonusAccept : CMPlayerMessage
    {
        public CMRandomBonusAccept()
        {
            msgId = CM_PROTOCOL.CM_BONUS_RANDOM;
        }

        public override void writeToStream(Stream stream)
        {
            base.writeToStream(stream);
        }
    }
} 
