/*
 * Reads the player's whole card list and rebuilds the hero manager from it, wrapping each CardInfo
 * in a HeroData.
 */
using System.IO;

namespace GameNetwork {
	public class SMCardList : SMMessage {
		public SMCardList() {
			msgId = (ushort)MSGID_GAMESVR.SM_CARDLIST;
		}

        public CardInfo[] cards;

		public override void readFromStream(Stream stream) {
			var reader = new BinaryReader(stream, System.Text.Encoding.Unicode);

			// An unsigned 16-bit count, so 0–65535 cards. Each card is read into a fresh CardInfo
			// and takes 40 bytes.
			int count = reader.ReadUInt16();
            cards = new CardInfo[count];
            for (int i = 0; i < count; i++)
            {
                cards[i] = new CardInfo();
                cards[i].read(reader);
            }
		}

		public override void run(EventReceiver eventReceiver) {
            // cards is null only when run is called without a prior read, and in that case Init
            // receives null.
            if (cards == null)
            {
                GameManager.instance.heroManager.Init(null);
            }
            else
            {
                var heroes = new PersistentData.HeroData[cards.Length];
                for (int i = 0; i < cards.Length; ++i)
                {
                    heroes[i] = new PersistentData.HeroData(cards[i]);
                }

			    GameManager.instance.heroManager.Init(heroes);
            }
		}
	}
}
