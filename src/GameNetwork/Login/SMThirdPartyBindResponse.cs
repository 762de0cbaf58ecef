using System.IO;

namespace GameNetwork.Login
{
	public class SMThirdPartyBindResponse: TCPMessage
	{
		public int errCode;
		
		public SMThirdPartyBindResponse()
		{
			msgId = 20;
		}
		
		public override void readFromStream(Stream stream)
		{
			var reader = new BinaryReader(stream);
			errCode = reader.ReadSByte();
		}
	}
}
