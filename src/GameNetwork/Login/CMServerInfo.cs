namespace GameNetwork.Login
{
	public class CMServerInfo : TCPMessage
	{
		public CMServerInfo()
		{
			msgId = 32;
		}
	}
}
