/*
 * Parses the logout reply as one unsigned byte, stored in retCode.
 */
using System.IO;

namespace GameNetwork.Login
{
	public class SMLogoutResponse: TCPMessage
	{
		public byte         retCode;
		
		public SMLogoutResponse()
		{
			msgId = (ushort)MSGID_LOGIN.SM_LOGOUT_RESPONSE;
		}
		
		public override void readFromStream(Stream stream)
		{
			var reader = new BinaryReader(stream);
			retCode = reader.ReadByte();
		}
	}
}
