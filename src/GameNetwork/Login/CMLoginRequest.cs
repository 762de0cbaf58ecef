/*
 * Builds the login request in one of three forms, picked by constructor: a device id, a username
 * and password, or a numeric id with a caller-given type. writeToStream sends the session id and
 * the type as one byte, then that form's credential, then the two version codes and the
 * includeZero flag. LoginMsgCommunicator fills in those three and sessionId just before sending.
 */
using System;
using System.IO;

namespace GameNetwork.Login
{
	public class CMLoginRequest : TCPMessage
	{
		int type;
		
		public int    sessionId;
		string deviceId;
		string username;
		string password;
		long id;

		public int serverVersionCode;
		public int clientVersionCode;
		public byte includeZero;

		public CMLoginRequest(int sid, string devid)
		{
			msgId = (ushort)MSGID_LOGIN.CM_LOGIN_REQUEST;
			type = (int)ACCOUNT_TYPE.DEVICE;
			sessionId = sid;
			deviceId = devid;
		}
		
		public CMLoginRequest(int sid, string un, string pwd)
		{
			msgId = (ushort)MSGID_LOGIN.CM_LOGIN_REQUEST;
			type = (int)ACCOUNT_TYPE.ACCOUNT;
			sessionId = sid;
			username = un;
			password = pwd;
		}

		/// <summary>
		/// writeToStream sends id only when type is neither DEVICE nor ACCOUNT. Those two values
		/// select branches that read strings this constructor leaves unset.
		/// </summary>
		public CMLoginRequest(int sid, long id, int type)
		{
			msgId = (ushort)MSGID_LOGIN.CM_LOGIN_REQUEST;
			this.type = type;
			sessionId = sid;
			this.id = id;
		}

		public override void writeToStream(Stream stream)
		{
			var writer = new BinaryWriter(stream);
			writer.Write(sessionId);
			writer.Write((byte)type);
			if (type == (int)ACCOUNT_TYPE.DEVICE) {
				int len = deviceId.Length;
				// The device id must not be null. It goes out as a one-byte count, capped at 127,
				// followed by that many characters.
				if (len > 127) { len = 127; }
				writer.Write((byte)len);
				char[] chars = new char[len];
				for (int i = 0 ; i < len ; i ++) {
					chars[i] = deviceId[i];
				}
				writer.Write(chars);
			}
			else if (type == (int)ACCOUNT_TYPE.ACCOUNT) {
				writeFixed(writer, username, 16);
				writeFixed(writer, password, 16);
			}
			else {
				writer.Write(id);
			}
			writer.Write(serverVersionCode);
			writer.Write(clientVersionCode);
			writer.Write(includeZero);
		}
	}
}
