/*
 * Sets the whole team in one message: the leader uid, then the three member uids, each as a
 * four-byte int after the base account and session ids.
 */
using System.IO;

namespace GameNetwork
{
    //队长团队设置
    public class CMTeam : CMPlayerMessage
    {
        public int leaderCardUid;
        public int memberCardUid1;
        public int memberCardUid2;
        public int memberCardUid3;

        public CMTeam()
        {
            msgId = CM_PROTOCOL.CM_TEAM;
        }

        public override void writeToStream(Stream stream)
        {
            base.writeToStream(stream);
            BinaryWriter writer = new BinaryWriter(stream);

            // The field order is fixed, with the leader first and the members in slot order.
            writer.Write(leaderCardUid);
            writer.Write(memberCardUid1);
            writer.Write(memberCardUid2);
            writer.Write(memberCardUid3);
        }
    }
}
