/*
 * Parses the stone-draw state as five unsigned bytes with no error code: maxDrawTime and
 * maxAdjTime, then the current drawTime, index and adjTime. run only notifies the receiver when
 * one is given.
 */
using System.IO;
using UnityEngine;

namespace GameNetwork
{
	public class SMStoneDrawState : SMMessage
	{
		public int maxDrawTime;
		public int maxAdjTime;
		
		public int drawTime;
		public int index;
		public int adjTime;
		
		public SMStoneDrawState() {
			msgId = (ushort)MSGID_GAMESVR.SM_STONE_DRAW_STATE;
		}

		public override void readFromStream(Stream stream) {
			var reader = new BinaryReader(stream);

			maxDrawTime = reader.ReadByte();
			maxAdjTime = reader.ReadByte();
			
			drawTime = reader.ReadByte();
			index = reader.ReadByte();
			adjTime = reader.ReadByte();
		}

		public override void run(EventReceiver eventReceiver) {
			if (eventReceiver != null) {
				eventReceiver.Send();
			}
		}
	}
}
