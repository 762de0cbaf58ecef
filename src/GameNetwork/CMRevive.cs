/*
 * Sends cardUid as a four-byte int after the base account and session ids for the stone revive
 * request.
 */
using System.IO;

namespace GameNetwork
{
    public class CMRevive : CMPlayerMessage
    {

        //消耗灵魂石复活上阵卡牌
        public int cardUid;

        public CMRevive()
        {
            msgId = CM_PROTOCOL.CM_STONEREVIVE;
        }

        public override void writeToStream(Stream stream)
        {
            base.writeToStream(stream);
            BinaryWriter writer = new BinaryWriter(stream);

            writer.Write(cardUid);
        }
    }
}
