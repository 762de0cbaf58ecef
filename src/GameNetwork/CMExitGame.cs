/*
 * Tells the server the player is leaving; the body holds only the base ids.
 */
using System.IO;

namespace GameNetwork
{
    public class CMExitGame : CMPlayerMessage
    {
        public CMExitGame()
        {
            msgId = CM_PROTOCOL.CM_EXITGAME;
        }

        public override void writeToStream(Stream stream)
        {
            base.writeToStream(stream);
        }
    }
}
