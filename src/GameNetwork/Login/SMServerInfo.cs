/*
 * Parses a server-info reply: a notice string, then a one-byte count and that many
 * SMLoginResponse.ServerInfo records, read in order from one Unicode-encoded reader. A count of 0
 * leaves an empty array.
 */
using System.IO;
using System.Text;

namespace GameNetwork.Login
{
	public class SMServerInfo: TCPMessage
	{
		public string       notice;
		public byte         serverNum;
		public SMLoginResponse.ServerInfo[]	servers;
		
		public SMServerInfo()
		{
			msgId = (ushort)MSGID_LOGIN.SM_SERVER_INFO;
		}
		
		public override void readFromStream(Stream stream)
		{
			var reader = new BinaryReader(stream, Encoding.Unicode);
			notice = readS(reader);
			serverNum = reader.ReadByte();
			
			servers = new SMLoginResponse.ServerInfo[serverNum];
			for (int i = 0 ; i < serverNum ; i ++) {
				servers[i] = new SMLoginResponse.ServerInfo();
				servers[i].read(reader);
			}
		}
	}
}
