/*
 * Reads the player's whole card-fragment list, a signed 16-bit count followed by pairs of Int32 id
 * and count. run passes the array to SetCardFragments.
 */
using System.IO;
using GameNetwork.Data;

namespace GameNetwork {
    public class SMCardFragmentList : SMMessage
    {
        public CardFragment[] cardFragmentList;

        public SMCardFragmentList()
        {
            msgId = (ushort)MSGID_GAMESVR.SM_CARDFRAGMENTLIST;
        }

        public override void readFromStream(Stream stream)
        {
            var reader = new BinaryReader(stream);
            int count = reader.ReadInt16();
            cardFragmentList = new CardFragment[count];
            for (int i = 0; i < count; ++i)
            {
                cardFragmentList[i].cardFragmentId = reader.ReadInt32();
                cardFragmentList[i].cardFragmentCount = reader.ReadInt32();
            }
        }

        /// <summary>
        /// Unlike most replies, this one has no status byte and ignores eventReceiver, so no
        /// receiver is notified.
        /// </summary>
        public override void run(EventReceiver eventReceiver)
        {
            GameManager.instance.cardFragmentManager.SetCardFragments(cardFragmentList);
        }
    }
}
