/*
 * Decodes the reply to deleting a friend: a signed-byte error code, then the friend's id only on
 * success. run passes that id to the friend manager's DeleteFriend before signalling the receiver.
 */
using System.IO;

namespace GameNetwork
{
	public class SMFriendDel : SMMessage
	{
		public const int ERR_OK = 0;
		public const int ERR_SERVER_INTERNAL_ERROR = -1;
		public const int ERR_FRIEND_NOT_FOUND = 1;

		public int errCode;
		public int friendId;

		public SMFriendDel(){
			msgId = (ushort)MSGID_GAMESVR.SM_FRIEND_DEL;
		}

		public override void readFromStream(Stream stream){
			BinaryReader reader = new BinaryReader(stream);
			errCode = reader.ReadSByte();
			if(errCode != ERR_OK){
				return;
			}
			friendId = reader.ReadInt32();
		}

		public override void run(EventReceiver eventReceiver){
			// On any error friendId is never read, so nothing is deleted.
			if(errCode == ERR_OK){
				DataManager.FriendManager friendManager = GameManager.instance.friendManager;
				friendManager.DeleteFriend(friendId);
			}
			
			if(eventReceiver != null)
				eventReceiver.Send();
		}
	}
}
