/*
 * Serializes a sign-in request: the session id as a 4-byte int, then the username and the
 * password, each through writeFixed with a size of 16.
 */
using System;
using System.IO;

namespace GameNetwork.Login
{
	public class CMSignin : TCPMessage
	{
		public int sessionId;
		string username;
		string password;
		
		public CMSignin(int sid, string un, string pwd)
		{
			msgId = (ushort)MSGID_LOGIN.CM_SIGNIN;
			sessionId = sid;
			username = un;
			password = pwd;
		}
		
		public override void writeToStream(Stream stream)
		{
			var writer = new BinaryWriter(stream);

			writer.Write(sessionId);
			writeFixed(writer, username, 16);
			writeFixed(writer, password, 16);
		}
	}
}
