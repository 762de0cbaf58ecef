/*
 * Reply to accepting a friend request. On success it decodes a status byte and the friend id, and
 * run tells the friend manager to agree to that friend before signalling the receiver.
 */
using UnityEngine;

using System.IO;
using System.Text;


namespace GameNetwork
{
	public class SMFriendAddAgree : SMMessage
	{
		public const int ERR_OK = 0;
		public const int ERR_SERVER_INTERNAL_ERROR = -1;
		public const int ERR_FRIEND_NOT_FOUND = 1;
		public const int ERR_CANNOT_ADD_FRIEND_MORE = 2;
		public const int ERR_REQUIST_FRIEND_NOT_FOUND = 3;


		public int errCode;

		public int status;
		public int friendId;

		public SMFriendAddAgree()
		{
			this.msgId = (ushort)MSGID_GAMESVR.SM_FRIEND_ADD_AGREE;
		}

		override public void readFromStream(Stream stream)
		{
			BinaryReader br = new BinaryReader(stream, Encoding.Unicode);
			
			// A non-zero code leaves friendId at 0, and run skips AgreeFriend.
			this.errCode = br.ReadSByte();
			if(this.errCode != ERR_OK)
			{	
				return;
			}

			status = br.ReadByte();
			friendId = br.ReadInt32();

		}

		override public void run(EventReceiver eventReceiver)
		{
			if(errCode == ERR_OK)
			{
				GameManager.instance.friendManager.AgreeFriend(friendId);
			}

			if(eventReceiver != null)
			{
				eventReceiver.Send();
			}
		}
	}
}
