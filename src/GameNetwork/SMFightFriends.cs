/*
 * Reply listing friends available for a battle. On success it decodes a byte-counted list of
 * entries, each with player id, name, level, friend flag, friend points and one card. run stores
 * the list in the fight-friend manager. ERR_WAIT_MORE and other codes skip the list but still
 * signal the receiver.
 */
using GameNetwork.Data;
using CallaBex;
using System.IO;
using System.Text;
namespace GameNetwork
{
	public class SMFightFriends : SMMessage
	{

		public const int ERR_OK = 0;
		public const int ERR_WAIT_MORE = 1;				// Not enough friends. Wait more.


		public int errCode;

		public FightFriendManager.FriendData[] friends;

		public SMFightFriends()
		{
			msgId = (ushort)MSGID_GAMESVR.SM_FIGHTFRIENDS;
		}

		override public void readFromStream(Stream stream)
		{
			BinaryReader br = new BinaryReader(stream, Encoding.Unicode);

			errCode = br.ReadSByte();
			if(errCode != ERR_OK)
			{
				return;
			}

			int size = br.ReadByte();
			friends = new FightFriendManager.FriendData[size];
			for(int i = 0; i < size; i++)
			{
				friends[i].playerId = br.ReadInt32();
				friends[i].playerName = readS(br);
				friends[i].playerLevel = br.ReadInt16();
				// Any non-zero byte means true.
				friends[i].isFriend = br.ReadByte() == 0 ? false : true;
				friends[i].friendPoint = br.ReadByte();

				friends[i].card = new CardInfo();
				friends[i].card.read(br);
			}

		}

		override public void run(EventReceiver eventReceiver)
		{
			if(errCode == ERR_OK)
			{
                GameManager.instance.fightFriendManager.SetFriendData(friends);
			}
			
			if (eventReceiver != null)
			{
				eventReceiver.Send();            
			}
		}	
				
		
	}
}
