/*
 * Requests the bonus list; the body holds nothing beyond the account and session ids written by
 * the base class.
 */
using System.IO;

/**
 * GS对CL的请求领奖列表
 */

namespace GameNetwork
{
    public class CMBonusList : CMPlayerMessage
    {
        public int count;

        public CMBonusList()
        {
            msgId = CM_PROTOCOL.CM_BONUS_LIST;
        }

        public override void writeToStream(Stream stream)
        {
            base.writeToStream(stream);
        }
    }
} 
