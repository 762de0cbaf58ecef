/*
 * Builds the request to accept one bonus; after the shared account and session ids it appends
 * bonusId as a four-byte int.
 */
using System.IO;

/**
 * GS对CL的请求领奖活动
 */

namespace GameNetwork
{
    public class CMBonusAccept : CMPlayerMessage
    {
        public int bonusId;

        public CMBonusAccept()
        {
            msgId = CM_PROTOCOL.CM_BONUS_AWARDSELECT;
        }

        public override void writeToStream(Stream stream)
        {
            base.writeToStream(stream);
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(bonusId);
        }
    }
} 
