/*
 * Parses a login failure as one unsigned byte in errCode, 0 to 255, which is compared with AUTHED
 * and SYSTEM_ERROR.
 */
using System.IO;

namespace GameNetwork.Login
{
	public class SMLoginFail : TCPMessage
	{
		public const int AUTHED = 0;
		public const int SYSTEM_ERROR = 1;
		
		public int   errCode;
		
		public SMLoginFail()
		{
			msgId = (ushort)MSGID_LOGIN.SM_LOGIN_FAIL;
		}
		
		public override void readFromStream(Stream stream)
		{
			var reader = new BinaryReader(stream);
			errCode = reader.ReadByte();
		}

	}
}
