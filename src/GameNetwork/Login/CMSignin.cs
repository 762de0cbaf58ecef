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
			msgId = 35;
			sessionId = sid;
			username = un;
			password = pwd;
		}
		
		public override void writeToStream(Stream stream)
		{
			var writer = new BinaryWriter(stream);

			writer.Write(sessionId);
			char[] chars = new char[16];
			for (int i = 0 ; i < 16 && i < username.Length ; i ++) {
				chars[i] = username[i];
			}
			writer.Write(chars);
			Array.Clear(chars, 0, chars.Length);
			for (int i = 0 ; i < 16 && i < password.Length ; i ++) {
				chars[i] = password[i];
			}
			writer.Write(chars);
		}
	}
}
