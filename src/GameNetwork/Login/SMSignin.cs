/*
 * Parses the sign-in reply as one unsigned byte in errCode, compared against the ERR_ constants
 * here, from ERR_OK (0) to ERR_USERID_INVALID (4).
 */
using System.IO;

namespace GameNetwork.Login
{
	public class SMSignin : TCPMessage
	{
		public const int ERR_OK = 0;
		public const int ERR_FAIL = 1;
		public const int ERR_SESSION_INVALID = 2;

		public const int ERR_ACCOUNT_ALREADY_EXIST = 3;
		public const int ERR_USERID_INVALID = 4;

		public int errCode;
		
		public SMSignin()
		{
			msgId = (ushort)MSGID_LOGIN.SM_SIGNIN;
		}
		
		public override void readFromStream(Stream stream)
		{
			var reader = new BinaryReader(stream);
			
			errCode = reader.ReadByte();
		}
	}
}
