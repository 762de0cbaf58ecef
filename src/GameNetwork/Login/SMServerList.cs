/*
 * Parses a server list: a one-byte count, 0 to 255, followed by that many
 * SMLoginResponse.ServerInfo records read in sequence from one Unicode-encoded reader. A count of
 * 0 gives an empty array.
 */
using System.IO;
using System.Text;

namespace GameNetwork.Login
{
	public class SMServerList: TCPMessage
	{
		public byte         serverNum;
		public SMLoginResponse.ServerInfo[]	servers;
		
		public SMServerList()
		{
			msgId = (ushort)MSGID_LOGIN.SM_SERVER_LIST;
		}
		
		public override void readFromStream(Stream stream)
		{
			var reader = new BinaryReader(stream, Encoding.Unicode);
			serverNum = reader.ReadByte();
			
			servers = new SMLoginResponse.ServerInfo[serverNum];
			for (int i = 0 ; i < serverNum ; i ++) {
				servers[i] = new SMLoginResponse.ServerInfo();
				servers[i].read(reader);
			}
		}
	}
}
