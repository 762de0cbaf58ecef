/*
 * Levels up one rune by feeding it others: it writes the target rune uid, an int count, then each
 * feeder rune uid.
 */
using System.IO;
using System.Text;

namespace GameNetwork
{
    public class CMRuneLevelUp : CMPlayerMessage
    {
        //符文升级请求
        private int _runeUid;
        private int[] _addRuneUids;

        public CMRuneLevelUp(int runeUid, int[] addRuneUids)
        {
            msgId = CM_PROTOCOL.CM_RUNELEVELUP;
            _runeUid = runeUid;
            _addRuneUids = addRuneUids;
        }

        public override void writeToStream(Stream stream)
        {
            base.writeToStream(stream);
            BinaryWriter writer = new BinaryWriter(stream, Encoding.Unicode);

            writer.Write(_runeUid);
            // A null feeder array sends a count of zero, so the server sees the same bytes as for
            // an empty array.
            if (_addRuneUids == null)
            {
                writer.Write((int)0);
                return;
            }
            writer.Write(_addRuneUids.Length);
            foreach (int uid in _addRuneUids)
            {
                writer.Write(uid);
            }
        }
    }
}
