/*
 * Parses a test message holding one string, read through readS from a Unicode-encoded reader, and
 * logs it; run does nothing.
 */
using System.IO;
using UnityEngine;
using System.Text;

namespace GameNetwork
{
	public class SMTest: SMMessage
	{
		public string msg;
		
		public SMTest()
		{
			msgId = (ushort)MSGID_GAMESVR.SM_TEST;
		}
		
		public override void readFromStream(Stream stream)
		{
			var reader = new BinaryReader(stream, Encoding.Unicode);
			msg = TCPMessage.readS(reader);
			
			Log_QL.Debug("readFromStream " + msg);
		}
		
		public override void run(EventReceiver eventReceiver)
		{

		}
	}
}
