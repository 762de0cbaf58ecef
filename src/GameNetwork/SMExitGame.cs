using System.IO;
namespace GameNetwork
{
    public class SMExitGame : TCPMessage
    {
		public SMExitGame()
		{
			this.msgId = 36;
		}

		override public void readFromStream(Stream stream)
        {

        }
	}
}
