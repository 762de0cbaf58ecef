/*
 * Starts a fight. After the base ids it writes the embattle lineup with its own id header, then
 * the formation, level, friend and event ids as ints.
 */
using System.IO;

namespace GameNetwork
{
    public class CMStartFight : CMPlayerMessage
    {
        //开始战斗
        public int formationId;
        public CMEmbattle embattle;
        public int levelId;
        public int friendId;
        //活动Id
        public int eventId;

        public CMStartFight()
        {
            msgId = CM_PROTOCOL.CM_BEGINFIGHT;
        }

        public override void writeToStream(Stream stream)
        {
            base.writeToStream(stream);
            // embattle must be set first; its bytes sit between the base ids and formationId.
            embattle.writeToStream(stream);
            BinaryWriter writer = new BinaryWriter(stream);

            writer.Write(formationId);
            writer.Write(levelId);
            writer.Write(friendId);
            writer.Write(eventId);
        }
    }
}
