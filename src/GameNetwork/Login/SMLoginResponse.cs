/*
 * Parses the login reply, which starts with a status byte and a 4-byte error code. A nonzero
 * status ends parsing there. On success the reply carries a notice, the session id, the account
 * type and id, the last server used, and a counted list of ServerInfo records. SMServerInfo and
 * SMServerList reuse ServerInfo, and all three create their reader with Encoding.Unicode.
 */
using System.IO;
using System.Text;

namespace GameNetwork.Login
{
	public class SMLoginResponse: TCPMessage
	{
		public class ServerInfo
		{
			public byte    serverId;
			public byte[] ip;
			public int     port;
			public byte    serverStatus;
			public string    serverName;

			public ServerInfo()
			{
			}
			
			/// <summary>
			/// Reads one record from the caller's reader: an id byte, 4 raw address bytes, a 4-byte
			/// port and a status byte, then the name through readS. That is 10 bytes plus the name.
			/// </summary>
			public void read(BinaryReader reader)
			{
				serverId = reader.ReadByte();
				ip = reader.ReadBytes(4);
				port = reader.ReadInt32();
				serverStatus = reader.ReadByte();
				serverName = readS(reader);
			}
		}

		public int          sessionId;
		public byte         loginOk;
		public int          errCode;
		public string		notice;
		public int          accountType;
		public int 			accountId;
		public byte    		serverNum;
		public byte         lastServerId;
		public ServerInfo[]	servers;
		
		public SMLoginResponse()
		{
			msgId = (ushort)MSGID_LOGIN.SM_LOGIN_RESPONSE;
		}
		
		public override void readFromStream(Stream stream)
		{
			var reader = new BinaryReader(stream, Encoding.Unicode);
			loginOk = reader.ReadByte();
			errCode = reader.ReadInt32();
			// On failure notice and servers stay null, so callers check loginOk before using them.
			if (loginOk != 0) {
				Log_QL.Debug("Login fail.");
				return;
			}
			notice = readS(reader);
			sessionId = reader.ReadInt32();
			accountType = reader.ReadByte();
			accountId = reader.ReadInt32();
			lastServerId = reader.ReadByte();
			serverNum = reader.ReadByte();

			// serverNum is a byte, so at most 255 records are read; a count of 0 gives an empty
			// array, not null.
			servers = new ServerInfo[serverNum];
			for (int i = 0 ; i < serverNum ; i ++) {
				servers[i] = new ServerInfo();
				servers[i].read(reader);
			}
		}
	}
}
