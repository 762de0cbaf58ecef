/*
 * Request that carries only its message id. It has no writeToStream override, so its body is
 * whatever TCPMessage writes.
 */
namespace GameNetwork.Login
{
	public class CMServerInfo : TCPMessage
	{
		public CMServerInfo()
		{
			msgId = (ushort)MSGID_LOGIN.CM_SERVER_INFO;
		}
	}
}
