/*
 * Parses the current team as five 4-byte little-endian ints: the leader's card uid, three member
 * card uids and the team power. run passes the four uids, leader first, to GameManager.SetTeamData
 * and stores the power in playerData.zhandouli. It then notifies the receiver if one is given.
 */
using System.IO;
using UnityEngine;

namespace GameNetwork
{
	public class SMTeam: SMMessage
	{
		public int           leaderCardUid;
		public int           memberCardUid1;
		public int           memberCardUid2;
		public int           memberCardUid3;
		public int           teamPower;
		
		public SMTeam()
		{
			msgId = (ushort)MSGID_GAMESVR.SM_TEAM;
		}
		
		public override void readFromStream(Stream stream)
		{
			var reader = new BinaryReader(stream);
			
			leaderCardUid = reader.ReadInt32();
			memberCardUid1 = reader.ReadInt32();
			memberCardUid2 = reader.ReadInt32();
			memberCardUid3 = reader.ReadInt32();
			teamPower = reader.ReadInt32();
		}

		public override void run(EventReceiver eventReceiver)
		{
			GameManager.instance.SetTeamData( new int[]{leaderCardUid, memberCardUid1, memberCardUid2, memberCardUid3} );
			
			GameManager.instance.playerManager.playerData.zhandouli = teamPower;
			
			if (eventReceiver != null) {
				eventReceiver.Send();
			}
		}
	}
}
