/*
 * Parses the activation reply as a single unsigned byte in errCode, 0 to 255, which is matched
 * against the ERR_ constants here.
 */
using System.IO;

namespace GameNetwork.Login
{
	public class SMActivateDevice : TCPMessage
	{
		public const int ERR_OK = 0;
		public const int ERR_SESSIONID_IS_INVALID = 1;
		public const int ERR_CODE_IS_INVALID = 2;
		public const int ERR_DEVICE_ALREADY_ACTIVATED = 3;

		public int errCode;
		
		public SMActivateDevice()
		{
			msgId = (ushort)MSGID_LOGIN.SM_ACTIVATE_DEVICE;
		}
		
		public override void readFromStream(Stream stream)
		{
			var reader = new BinaryReader(stream);
			
			errCode = reader.ReadByte();
		}

	}
}
