/*
 * Reads the server version code as one 32-bit integer. As a plain TCPMessage it has no run step.
 */
using System.IO;

namespace GameNetwork
{
	public class SMKey : TCPMessage
	{
		private int _serverVersionCode;

		public int serverVersionCode{
			get{
				return _serverVersionCode;
			}
		}

		public SMKey(){
			msgId = (ushort)MSGID_GAMESVR.SM_KEY;
		}

		public override void readFromStream(Stream stream){
			BinaryReader br = new BinaryReader(stream);
			_serverVersionCode = br.ReadInt32();
		}
	}
}
