/*
 * Reads the full friend list and replaces the friend manager's list with it through SetFriends.
 * Each entry is decoded by FriendInfo.read from the shared reader.
 */
using System.IO;
using GameNetwork.Data;

namespace GameNetwork
{
	public class SMFriendList : SMMessage
	{
		public FriendInfo[] friends;
		
		public SMFriendList(){
			msgId = (ushort)MSGID_GAMESVR.SM_FRIEND_LIST;
		}
		
		public override void readFromStream(Stream stream){
			BinaryReader reader = new BinaryReader(stream, System.Text.Encoding.Unicode);
			// The count is a signed 16-bit value, so there are at most 32767 entries, and zero
			// gives an empty array.
			int count = reader.ReadInt16();
			friends = new FriendInfo[count];
			for(int i = 0; i < count; ++i){
				friends[i] = new FriendInfo();
				friends[i].read(reader);
			}
		}
		
		public override void run(EventReceiver eventReceiver){
			GameManager.instance.friendManager.SetFriends(friends);
			if(eventReceiver != null)
				eventReceiver.Send();
		}
	}
}
