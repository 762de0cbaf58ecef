/*
 * Requests the event list; only the base account and session ids are sent.
 */
using System.IO;

/**
 * GS对CL的请求活动列表
 * 
 */
namespace GameNetwork
{
    public class CMEventList : CMPlayerMessage
    {
        public int count;

        public CMEventList()
        {
            msgId = CM_PROTOCOL.CM_EVENT_LIST;
        }

        public override void writeToStream(Stream stream)
        {
            base.writeToStream(stream);
        }
    }
} 
