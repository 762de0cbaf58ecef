/*
 * Defines one bonus entry as it arrives from the server, plus the message that delivers all
 * bonuses split into completed and running lists. BonusInfo.read takes its fields in wire order
 * and unpacks the packed achievement value. SMBonusList reads both counts first and then fills
 * each array element in place.
 */
using System.IO;

namespace GameNetwork
{
    public struct BonusInfo
    {
        public int bonusId;
        public int bonusType;   //1.新手引导奖励 2.新手任务奖励 3.等级奖励 4.活动奖励 5.限时奖励 6.成就奖励
        public int complete;    //0:未开始 1:进行中 2:可领取 3:已领取 4:可重置
        public int curStep;     //在成就奖励里面，这个是成就的等级IIIIIIIIIIIIIIIIRRRRRRRRRRRRRRRR
        public int itemKind;
        public int itemId;
        public string icon;
        public string bonusName;
        public string bonusExplan;
        public int mainCardQuality;

        public void read(BinaryReader reader)
        {
            bonusId = reader.ReadInt32();
            bonusType = reader.ReadByte();
            complete = reader.ReadInt32();
            curStep = reader.ReadInt32();
            // A 4-byte field sits here on the wire and is read only to move past it.
            reader.ReadInt32();
            itemKind = reader.ReadByte();
            itemId = reader.ReadInt32();
            icon = TCPMessage.readS(reader);
            bonusName = TCPMessage.readS(reader);
            bonusExplan = TCPMessage.readS(reader);

            // For type 6, the high 16 bits of curStep hold the main-card quality and the low 16
            // bits hold the step. For example, 0x00030005 gives mainCardQuality 3 and curStep 5.
            if (bonusType == 6)
            {
                mainCardQuality = (curStep >> 16) & 0xffff;
                curStep = curStep & 0xffff;
            }
			else if(itemKind == (int)ItemType.MainCard){
                mainCardQuality = 1;
            }
        }
    }
    public class SMBonusList : SMMessage
    {
        public BonusInfo[] completeBonusList;
        public BonusInfo[] runningBonusList;

        public SMBonusList()
        {
            msgId = (ushort)MSGID_GAMESVR.SM_BONUS_LIST;
        }

        public override void readFromStream(Stream stream)
        {
            var reader = new BinaryReader(stream, System.Text.Encoding.Unicode);

            // Both counts are signed 16-bit reads and come before any entry, so a count of 0x8000
            // or more turns negative and makes the allocation throw.
            int completeLen = reader.ReadInt16();
            completeBonusList = new BonusInfo[completeLen];

            int runningLen = reader.ReadInt16();
            runningBonusList = new BonusInfo[runningLen];

            for (int i = 0; i < completeLen; ++i)
            {
                completeBonusList[i].read(reader);
            }

            for (int i = 0; i < runningLen; ++i)
            {
                runningBonusList[i].read(reader);
            }
        }

        public override void run(EventReceiver eventReceiver)
        {
            if (eventReceiver != null)
            {
                eventReceiver.Send();
            }
        }
    }
}
