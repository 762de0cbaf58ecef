/*
 * Parses the enter-game reply, whose layout depends on its leading error byte. OK carries a
 * one-byte game-server id and a 4-byte session id, and SERVER_FULL carries a 4-byte queue
 * position. Any other code carries nothing, leaving the other fields at 0.
 */
using System.IO;

namespace GameNetwork.Login
{
	public class SMEnterGame : TCPMessage
	{
		public const int OK = 0;
		public const int SERVER_DOWN = 8;
		public const int SERVER_FULL = 15;
		public int errCode;
		public int queueNo;
		public int gsId;
		public int sessionId;

		public SMEnterGame()
		{
			msgId = (ushort)MSGID_LOGIN.SM_ENTER_GAME;
		}
		
		public override void readFromStream(Stream stream)
		{
			var reader = new BinaryReader(stream);
			errCode = reader.ReadByte();
			if (errCode == SERVER_FULL) {
				queueNo = reader.ReadInt32();
				return;
			}
			if (errCode != OK) { return; }
			gsId = reader.ReadByte();
			sessionId = reader.ReadInt32();
		}
	}
}
