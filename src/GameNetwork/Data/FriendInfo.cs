/*
 * Holds one friend entry that read decodes in a fixed order: login flag, relation step, id, name,
 * level, card id, online time, then an optional card.
 */
using System.IO;

namespace GameNetwork.Data
{
    public class FriendInfo
    {
        public enum Step
        {
            ACCEPT = 0,
            TO_ME = 1,
            TO_TARGET = 2
        }
        //好友状态
        public bool isLogin;
        //好友关系 0已添加 1待接受 2已发出请求
        public int step;
        //好友id
        public int friendId;
        public string friendName;
        public int friendLevel;
        public int friendCardId;
        public int onlineTime;

        //若有卡牌则读取卡牌信息
        public CardInfo card;

        public void read(BinaryReader reader)
        {
            int login = reader.ReadByte();
            // Any nonzero byte counts as logged in.
            isLogin = login == 0 ? false : true;
            step = reader.ReadByte();
            friendId = reader.ReadInt32();
            friendName = TCPMessage.readS(reader);
            // The level arrives as a signed 16-bit value widened to int.
            friendLevel = reader.ReadInt16();
            friendCardId = reader.ReadInt32();
            onlineTime = reader.ReadInt32();
            // Card bytes follow only when this flag is nonzero; when it is zero, card keeps its
            // prior value, which is null on a fresh object.
            int has_card = reader.ReadByte(); //0无卡 >0有卡              
            if (has_card == 0)
            {

            }
            else
            {
                card = new CardInfo();
                card.read(reader);
            }
        }

    }
}
