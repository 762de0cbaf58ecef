/*
 * Reply to a friend-add request. On success a one-byte flag says whether a friend record follows,
 * and that record is read into a private field. run itself only signals the receiver.
 */
using UnityEngine;

using System.IO;
using System.Text;


using GameNetwork.Data;

namespace GameNetwork
{
	public class SMFriendAdd : SMMessage
	{
		public const int ERR_OK = 0;
		public const int ERR_SERVER_INTERNAL_ERROR = -1;
		public const int ERR_FRIEND_ALREADY_ADDED = 1;
		public const int ERR_PLAYER_NOT_FOUND = 2;
		public const int ERR_CANNOT_ADD_FRIEND_MORE = 3;
		public const int ERR_TARGET_CANNOT_ADD_FRIEND_MORE = 4;
		public const int ERR_TARGET_NOT_ONLINE = 5;
		public const int ERR_FRIEND_ID_IS_INVALID = 6;
		public const int ERR_CANNOT_ADD_SELF = 7;
		
		public int errCode;

		private FriendInfo friend;
		
		public SMFriendAdd()
		{
			this.msgId = (ushort)MSGID_GAMESVR.SM_FRIEND_ADD;
		}
		
		override public void readFromStream(Stream stream)
		{
			BinaryReader br = new BinaryReader(stream, Encoding.Unicode);
			
			this.errCode = br.ReadSByte();
			if(this.errCode != ERR_OK)
			{	
				return;
			}

			int size = br.ReadByte();
			// A zero size leaves friend null. Any other value reads exactly one record, not size
			// records.
			if(size == 0)
			{
				return;
			}

			friend = new FriendInfo();
			friend.read(br);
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
