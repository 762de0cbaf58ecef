/*
 * Rune record that read fills from six consecutive ints.
 */
using System.IO;

namespace GameNetwork.Data
{
    public class RuneInfo : ItemBase
    {
        public int uid;
        public int runeId;
        public int playerId;
        public int runeExp;
        public int isLock;
        public int bagPostion;//表示在背包里的位置 1 右上 2 右中 3 右下

        public override void read(BinaryReader reader)
        {
            uid = reader.ReadInt32();
            // playerId is read before runeId, unlike the field declaration order, so the wire
            // order must be kept as written.
            playerId = reader.ReadInt32();
            runeId = reader.ReadInt32();
            runeExp = reader.ReadInt32();
            isLock = reader.ReadInt32();
            bagPostion = reader.ReadInt32();
        }
    }
}
