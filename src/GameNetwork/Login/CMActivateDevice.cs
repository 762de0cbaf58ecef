/*
 * Serializes a device-activation request: the session id as a 4-byte little-endian int, then the
 * activation code and the device id. Each string goes out as a one-byte character count followed
 * by its characters, written through the BinaryWriter's default UTF-8 encoding.
 */
using System.IO;

namespace GameNetwork.Login
{
	public class CMActivateDevice : TCPMessage
	{
		public int sessionId;
		string activateCode;
		string deviceId;

		public CMActivateDevice(int sessionId, string activateCode, string deviceId)
		{
			msgId = (ushort)MSGID_LOGIN.CM_ACTIVATE_DEVICE;
			this.sessionId = sessionId;
			this.activateCode = activateCode;
			this.deviceId = deviceId;
		}

		public override void writeToStream(Stream stream)
		{
			var writer = new BinaryWriter(stream);
			writer.Write(sessionId);
			int strLen = activateCode.Length;
			// Neither string may be null, since .Length is read first. Longer strings are cut, so
			// a 200-character code sends the count byte 127 and its first 127 characters.
			if (strLen > 127) { strLen = 127; }
			writer.Write((byte)strLen);
			char[] chars = new char[strLen];
			for (int i = 0 ; i < strLen ; i ++) {
				chars[i] = activateCode[i];
			}
			writer.Write(chars);

			strLen = deviceId.Length;
			if (strLen > 127) { strLen = 127; }
			writer.Write((byte)strLen);
			chars = new char[strLen];
			for (int i = 0 ; i < strLen ; i ++) {
				chars[i] = deviceId[i];
			}
			writer.Write(chars);

		}
	}
}
