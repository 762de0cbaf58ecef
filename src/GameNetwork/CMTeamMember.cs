/*
 * Sets the three team members given to the constructor, writing each uid as an int after the base
 * ids. The members appear in the same order as in CMTeam, but without a leader.
 */
using System.IO;

namespace GameNetwork
{
    //队员设置（废弃，统一到队伍设置）
    public class CMTeamMember : CMPlayerMessage
    {
        public int memberCardUid1;
        public int memberCardUid2;
        public int memberCardUid3;

        public CMTeamMember(int mem1, int mem2, int mem3)
        {
            msgId = CM_PROTOCOL.CM_TEAMMEMBER;
            this.memberCardUid1 = mem1;
            this.memberCardUid2 = mem2;
            this.memberCardUid3 = mem3;

        }

        public override void writeToStream(Stream stream)
        {
            base.writeToStream(stream);
            BinaryWriter writer = new BinaryWriter(stream);

            writer.Write(memberCardUid1);
            writer.Write(memberCardUid2);
            writer.Write(memberCardUid3);
        }
    }
} 
