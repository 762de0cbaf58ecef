/*
 * Exit-game message: registers its id and has no body to read.
 */
using System.IO;
namespace GameNetwork
{
    public class SMExitGame : TCPMessage
    {
		public SMExitGame()
		{
			this.msgId = (ushort)MSGID_GAMESVR.SM_EXITGAME;
		}

		override public void readFromStream(Stream stream)
        {

        }
	}
}
