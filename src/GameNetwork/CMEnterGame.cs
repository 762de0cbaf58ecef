/*
 * Announces entry into the game, sending the one-byte deviceType after the account and session
 * ids.
 */
using System.IO;

namespace GameNetwork
{
    public class CMEnterGame : CMPlayerMessage
    {
        public byte deviceType;

        public CMEnterGame()
        {
            msgId = CM_PROTOCOL.CM_ENTERGAME;
            // The constructor defaults to 1, so set the field before sending to report another
            // type.
            deviceType = 1; //0PC 1ios 2android
        }

        public override void writeToStream(Stream stream)
        {
            base.writeToStream(stream);
            BinaryWriter writer = new BinaryWriter(stream);

            writer.Write(deviceType);
        }
    }
}
