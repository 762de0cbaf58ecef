/*
 * Parses the reply to a stone draw: a signed error byte, then, only on ERR_OK, drawTime, index and
 * adjTime as one byte each, 0 to 255. run changes no game state and only notifies the receiver, if
 * there is one.
 */
using System.IO;
using UnityEngine;

namespace GameNetwork
{
	public class SMStoneDraw : SMMessage
	{
		public const int ERR_OK = 0;
		public const int ERR_ALREADY_DRAW = 1;
		public const int ERR_CANNOT_DRAW_MORE = 2;

		public int errCode;

		public int drawTime;
		public int index;
		public int adjTime;

		public SMStoneDraw()
		{
			msgId = (ushort)MSGID_GAMESVR.SM_STONE_DRAW;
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
		}

		public override void run(EventReceiver eventReceiver)
		{
			if (eventReceiver != null) {
				eventReceiver.Send();
			}
		}
	}
}
