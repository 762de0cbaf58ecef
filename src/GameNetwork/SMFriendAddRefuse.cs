/*
 * Decodes the server's answer to refusing a friend request and applies it. On success the refused
 * player's id is read and passed to the friend manager's RefuseFriend, then any waiting receiver
 * is signalled.
 */
using System.IO;

namespace GameNetwork
{
	public class SMFriendAddRefuse : SMMessage
	{
		public const int ERR_OK = 0;
		public const int ERR_SERVER_INTERNAL_ERROR = -1;
		public const int ERR_FRIEND_ALREADY_ADDED = 1;
		public const int ERR_PLAYER_NOT_FOUND = 2;
		public const int ERR_CANNOT_ADD_FRIEND_MORE = 3;

		public int errCode;
		public int friendId;

		public SMFriendAddRefuse(){
			msgId = (ushort)MSGID_GAMESVR.SM_FRIEND_ADD_REFUSE;
		}

		public override void readFromStream(Stream stream){
			BinaryReader reader = new BinaryReader(stream, System.Text.Encoding.Unicode);
			// The error code is one signed byte, so -1 arrives as 0xFF. friendId follows on the
			// wire only when the code is ERR_OK.
			errCode = reader.ReadSByte();
			if(errCode != ERR_OK)
				return;
			friendId = reader.ReadInt32();
		}

		public override void run(EventReceiver eventReceiver){
			if(errCode == ERR_OK){
				DataManager.FriendManager friendManager = GameManager.instance.friendManager;
				friendManager.RefuseFriend(friendId);
			}

			if(eventReceiver != null)
				eventReceiver.Send();
		}
	}
}
