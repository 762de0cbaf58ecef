/*
 * Redeems an invite code for an event. The event id goes out as an int, then the code through the
 * shared string writer, both after the base account and session ids.
 */
using System.IO;
using System.Text;

/**
 * GS对CL的请求兑换码奖励活动
 */

namespace GameNetwork
{
    public class CMInviteCodeBonus : CMPlayerMessage
    {
        private int _eventId;
        private string _inviteCode;

        public CMInviteCodeBonus(int eventId, string inviteCode)
        {
            msgId = CM_PROTOCOL.CM_EVENT_INVITECODE_BONUS;
            _eventId = eventId;
            _inviteCode = inviteCode;
        }

        public override void writeToStream(Stream stream)
        {
            base.writeToStream(stream);
            BinaryWriter writer = new BinaryWriter(stream, Encoding.Unicode);
            writer.Write(_eventId);
            // The code string comes last, so it must be parsed after the event id.
            writeS(writer, _inviteCode);
        }
    }
} 
