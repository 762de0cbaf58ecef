/*
 * Parses the bind reply as one signed byte, so errCode ranges from -128 to 127.
 */
using System.IO;

namespace GameNetwork.Login
{
	public class SMThirdPartyBindResponse: TCPMessage
	{
		public int errCode;
		
		public SMThirdPartyBindResponse()
		{
			msgId = (ushort)MSGID_LOGIN.SM_THIRDPARTY_BIND_RESPONSE;
		}
		
		public override void readFromStream(Stream stream)
		{
			var reader = new BinaryReader(stream);
			errCode = reader.ReadSByte();
		}
	}
}
