/*
 * Asks to level up one card by feeding it others: it writes the target uid, an int count, then
 * each feeder uid as an int.
 */
using System.IO;

namespace GameNetwork
{
    public class CMCardLevelUp : CMPlayerMessage
    {
        //卡牌升级请求
        private int _cardUid;
        private int[] _addCardUids;

        public CMCardLevelUp(int cardUid,int[] addCardUids)
        {
            msgId = CM_PROTOCOL.CM_CARDLEVELUP;
            _cardUid = cardUid;
            _addCardUids = addCardUids;
        }

        public override void writeToStream(Stream stream)
        {
            base.writeToStream(stream);
            BinaryWriter writer = new BinaryWriter(stream);

            writer.Write(_cardUid);
            // A null array goes out as a zero count with no uids, which is the same layout an
            // empty array produces.
            if (_addCardUids == null)
            {
                writer.Write((int)0);
                return;
            }
            writer.Write(_addCardUids.Length);
            foreach (int uid in _addCardUids)
            {
                writer.Write(uid);
            }
        }
    }
} 
