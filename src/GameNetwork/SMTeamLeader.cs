/*
 * Parses the reply to a team-leader change. An unsigned error byte comes first. Only ERR_OK is
 * followed by the leader and three member card uids and the team power as 4-byte ints, then
 * governing as a 2-byte int: 23 bytes with the error byte. run stores the team and power in
 * GameManager only on success and notifies the receiver in every case.
 */
using System.IO;
using UnityEngine;

namespace GameNetwork
{
	public class SMTeamLeader: SMMessage
	{
		public const int ERR_OK                 =  0;
		public const int ERR_SERVER_INTERNAL_ERROR         =  -1;	// 服务器内部错误，原则上不会发生	
		public const int ERR_GOVERNING_NOT_ENOUGH		=  1; 	// 统御力不足			
		public const int ERR_CARD_NOT_FOUND		        =  2;	// 卡牌没找到

		public int           errCode;
		public int           leaderCardUid;
		public int           memberCardUid1;
		public int           memberCardUid2;
		public int           memberCardUid3;
		public int           teamPower;
		public int			 governing;
		
		public SMTeamLeader()
		{
			msgId = (ushort)MSGID_GAMESVR.SM_TEAM_LEADER;
		}
		
		public override void readFromStream(Stream stream)
		{
			var reader = new BinaryReader(stream);
			
			errCode = reader.ReadByte();
			// Any nonzero byte ends the message here, leaving every following field at 0.
			if( errCode != ERR_OK ) { return; }
			
			leaderCardUid = reader.ReadInt32();
			memberCardUid1 = reader.ReadInt32();
			memberCardUid2 = reader.ReadInt32();
			memberCardUid3 = reader.ReadInt32();
			teamPower = reader.ReadInt32();
			governing = reader.ReadInt16();
		}

		public override void run(EventReceiver eventReceiver)
		{
			// On failure the uids were never read and are still 0, so they are not passed on.
			if( errCode == ERR_OK ) 
			{
				GameManager.instance.SetTeamData( new int[]{leaderCardUid, memberCardUid1, memberCardUid2, memberCardUid3} );

				GameManager.instance.playerManager.playerData.zhandouli = teamPower;
			}
			
			if (eventReceiver != null) {
				eventReceiver.Send();
			}
		}
	}
}
