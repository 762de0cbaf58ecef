/*
 * Decodes a recharge result. On success run stores the new gold total and runs the appended
 * sub-packets with no receiver, then signals the caller's receiver.
 */
using System.IO;

namespace GameNetwork
{
	public class SMRecharge : SMMessage
	{
		public const int ERR_OK = 0;
		public const int ERR_INVALID_COUNT = 1;

		public int errCode;

		public int gold;
		public string orderId;
		public SMSubPackets appendPackets;

		public SMRecharge(){
			msgId = (ushort)MSGID_GAMESVR.SM_RECHARGE;
		}
		
		public override void readFromStream(Stream stream){
			BinaryReader reader = new BinaryReader(stream, System.Text.Encoding.Unicode);

			errCode = reader.ReadSByte();
			if(errCode != ERR_OK){
				Log_QL.Warn("SMRecharge error. errCode=" + errCode);
				return;
			}

			gold = reader.ReadInt32();

			appendPackets = new SMSubPackets();
			// On the wire the sub-packets sit between gold and orderId, so they are read from the
			// same stream before orderId.
			appendPackets.readFromStream(stream);

			orderId = readS(reader);
		}

		public override void run(EventReceiver eventReceiver){
			if(errCode == ERR_OK){
				GameManager.instance.playerManager.gold = gold;
				
				appendPackets.run(null);
			}

			if(eventReceiver != null)
				eventReceiver.Send();
		}
	}
}
