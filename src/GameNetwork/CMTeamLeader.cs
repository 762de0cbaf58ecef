/*
 * Sets only the team leader, sending leaderCardUid as a four-byte int after the account and
 * session ids.
 */
using System.IO;

namespace GameNetwork
{
    //队长设置(备弃用，统一到队伍设置)
    public class CMTeamLeader : CMPlayerMessage
    {
        public int leaderCardUid;

        public CMTeamLeader()
        {
            msgId = CM_PROTOCOL.CM_TEAMLEADER;
        }

        public override void writeToStream(Stream stream)
        {
            base.writeToStream(stream);
            BinaryWriter writer = new BinaryWriter(stream);

            writer.Write(leaderCardUid);
        }
    }
}
