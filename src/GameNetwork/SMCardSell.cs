/*
 * Reply to a card sale. On a zero error code the stream holds the player's new money total and the
 * uids of the sold cards, and run stores the money and removes those cards.
 */
using System.IO;
namespace GameNetwork
{
	public class SMCardSell : SMMessage
	{
		public int errCode;
		
		public int money;
		public int[] sellCardUids;

		public SMCardSell()
		{
			msgId = (ushort)MSGID_GAMESVR.SM_CARDSELL;
		}

		override public void run(EventReceiver eventReceiver)
		{
			if (errCode == 0)
			{
				GameManager.instance.playerManager.money = money;
				GameManager.instance.RemoveCards(sellCardUids);
			}

			if (eventReceiver != null)
			{
				eventReceiver.Send();
			}
		}

		override public void readFromStream(Stream stream)
		{
			BinaryReader br = new BinaryReader(stream);
			errCode = br.ReadSByte();

			if (errCode != 0)
			{
				return;
			}

			// This is an absolute total: it is assigned as is, not added to the current money.
			money = br.ReadInt32();

			int count = br.ReadInt16();
			sellCardUids = new int[count];
			for (int i = 0; i < count; ++i)
				sellCardUids[i] = br.ReadInt32();
		}
	}
}
