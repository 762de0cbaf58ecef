/*
 * Parses the activation-state reply as an error byte then a state byte. activated is true only
 * when the state byte equals 1; any other value, or no parse yet, reads as false.
 */
using System.IO;

namespace GameNetwork.Login
{
	public class SMActivateState : TCPMessage
	{
		public const int ERR_OK = 0;
		public const int ERR_SESSIONID_IS_INVALID = 1;

		public int errCode;
		int state;

		public bool activated {
			get { return state == 1; }
		}
		
		public SMActivateState()
		{
			msgId = (ushort)MSGID_LOGIN.SM_ACTIVATE_STATE;
		}
		
		public override void readFromStream(Stream stream)
		{
			var reader = new BinaryReader(stream);

			errCode = reader.ReadByte();
			state = reader.ReadByte();
		}
	}
}
