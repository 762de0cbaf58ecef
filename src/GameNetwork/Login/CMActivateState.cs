/*
 * Serializes an activation-state query: the session id as a 4-byte int, then the device id as a
 * one-byte character count and its characters.
 */
using System.IO;

namespace GameNetwork.Login
{
	public class CMActivateState : TCPMessage
	{
		public int sessionId;
		string deviceId;

		public CMActivateState(int sessionId, string deviceId)
		{
			msgId = (ushort)MSGID_LOGIN.CM_ACTIVATE_STATE;
			this.sessionId = sessionId;
			this.deviceId = deviceId;
		}

		public override void writeToStream(Stream stream)
		{
			var writer = new BinaryWriter(stream);
			writer.Write(sessionId);
			int strLen = deviceId.Length;
			// deviceId must not be null. A 150-character id is sent as count 127 plus its first
			// 127 characters.
			if (strLen > 127) { strLen = 127; }
			writer.Write((byte)strLen);
			char[] chars = new char[strLen];
			for (int i = 0 ; i < strLen ; i ++) {
				chars[i] = deviceId[i];
			}
			writer.Write(chars);
			
		}
	}
}
