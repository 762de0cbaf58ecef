/*
 * Parses and applies the reply to a stone adjustment. errCode is a signed byte, and only ERR_OK is
 * followed by drawTime, index and adjTime as one byte each, then gold as a 4-byte int. run copies
 * that gold to the player manager on success, then notifies the receiver either way.
 */
using System.IO;
using UnityEngine;

namespace GameNetwork
{
	public class SMStoneAdjust : SMMessage
	{
		public const int ERR_OK = 0;
		public const int ERR_NO_DRAW_YET = 1;
		public const int ERR_GOLD_NOT_ENOUGH = 2;
		
		public int errCode;

		public int drawTime;
		public int index;
		public int adjTime;
		public int gold;

		public SMStoneAdjust()
		{
			msgId = (ushort)MSGID_GAMESVR.SM_STONE_ADJUST;
		}

		public override void readFromStream(Stream stream)
		{
			var reader = new BinaryReader(stream);

			errCode = reader.ReadSByte();
			if (errCode != ERR_OK) {
				return;
			}

			drawTime = reader.ReadByte();
			index = reader.ReadByte();
			adjTime = reader.ReadByte();
			gold = reader.ReadInt32();
		}

		public override void run(EventReceiver eventReceiver)
		{
			if (errCode == ERR_OK) {
				// The player's gold is replaced with the server's total, not added to.
				GameManager.instance.playerManager.gold = gold;
			}
			if (eventReceiver != null) {
				eventReceiver.Send();
			}
		}
	}
}
