/*
 * Notice that no player was found for an account: it reads the 32-bit account id, exposes it
 * through a read-only property and only signals the receiver.
 */
using System.IO;

namespace GameNetwork
{
	public class SMErrorPlayerNotFound : SMMessage
	{
		
		private int _accountId;
		
		public SMErrorPlayerNotFound()
		{
			this.msgId = (ushort)MSGID_GAMESVR.SM_ERROR_PLAYER_NOT_FOUND;
		}
		
		public int accountId { get{return _accountId;} }
		
		override public void readFromStream(Stream stream)
		{
			BinaryReader br = new BinaryReader(stream);
			
			this._accountId = br.ReadInt32();
		}
		
		override public void run(EventReceiver eventReceiver)
		{		
			if(eventReceiver != null)
			{
				eventReceiver.Send();
			}
		}	
		
	}


}
