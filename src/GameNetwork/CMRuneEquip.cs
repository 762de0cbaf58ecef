/*
 * Equips runes on a card by writing an int rune count, each rune uid, then the card uid, all after
 * the base ids.
 */
using System.IO;
using System.Text;

namespace GameNetwork
{
    public class CMRuneEquip : CMPlayerMessage
    {
        private int[] _runeUIds;
        private int _cardUid;

        public CMRuneEquip(int[] runeUIds, int cardUid)
        {
            msgId = CM_PROTOCOL.CM_RUNEEQUIP;
            _runeUIds = runeUIds;
            _cardUid = cardUid;
        }

        public override void writeToStream(Stream stream)
        {
            base.writeToStream(stream);
            BinaryWriter writer = new BinaryWriter(stream, Encoding.Unicode);

            // The null branch still appends the card uid after a zero count, so the layout matches
            // that of an empty array.
            if (_runeUIds == null)
            {
                writer.Write((int)0);
                writer.Write(_cardUid);
                return;
            }
            writer.Write(_runeUIds.Length);
            foreach (int uid in _runeUIds)
            {
                writer.Write(uid);
            }
            writer.Write(_cardUid);
        }
    }
}
