/*
 * Reads the result of a friend-point card draw and adds the drawn heroes and card fragments to
 * their managers. On ERR_OK the body holds the new friend-point total, an opened fragment id and a
 * byte-counted list of typed items. run splits the items into heroes and fragments, adds each
 * group in one batch call, and then refreshes the heroes' global info.
 */
using System.IO;
using System.Collections.Generic;
using PersistentData;
using GameNetwork.Data;

namespace GameNetwork
{
    public class SMCardDraw : SMMessage
    {
        public const int ERR_OK = 0;
        public const int ERR_INVALID_COUNT = 1;
        public const int ERR_FRIEND_POINT_NOT_ENOUGH = 2;
        public const int ERR_CARD_BAG_FULL = 3;

        public int errCode;
        public int fp ;
        public int openedCardFragmentId;
        public ItemInfo[] items;

        public SMCardDraw()
        {
            msgId = (ushort)MSGID_GAMESVR.SM_CARD_DRAW;
        }

        public override void readFromStream(Stream stream)
        {
            var reader = new BinaryReader(stream);
            errCode = reader.ReadSByte();
            if (errCode != ERR_OK)
            {
                return;
            }

            // A signed 16-bit value widened to int.
            fp = reader.ReadInt16();
            openedCardFragmentId = reader.ReadInt32();

			// Up to 255 items, each a type byte followed by a body whose size depends on the type.
			// Every body must be read in full before the next type byte.
			int count = reader.ReadByte();
            items = new ItemInfo[count];
			for (int i=0 ; i<count ; ++i) {
				int itemType = reader.ReadByte();
                items[i] = ItemInfoFactory.Create(itemType);
                items[i].item.read(reader);
			}
        }

        public override void run(EventReceiver eventReceiver)
        {
            if (errCode == ERR_OK)
            {
                GameManager.instance.playerManager.playerData.friendPoint = fp;
                GameManager.instance.playerManager.playerData.openedCardFragmentId = openedCardFragmentId;
                // With zero items, no manager is touched and no refresh runs.
                if (items.Length > 0)
                {
                    var heroes = new System.Collections.Generic.List<HeroData>();
                    var frags = new System.Collections.Generic.List<GameNetwork.Data.CardFragment>();
                    for (int i = 0; i < items.Length; i++)
                    {
                        // Items are sorted by body class. A CardInfo becomes a HeroData, and a
                        // FragmentInfo becomes a CardFragment with its id and count. Any other
                        // body is not added by this method.
                        var cardInfo = items[i].GetItem<CardInfo>();
                        if (cardInfo != null)
                        {
                            heroes.Add(new HeroData(cardInfo));
                        }
                        else
                        {
                            var fragInfo = items[i].GetItem<FragmentInfo>();
                            if (fragInfo != null)
                            {
                                frags.Add(new GameNetwork.Data.CardFragment() { cardFragmentId = fragInfo.fragmentId, cardFragmentCount = fragInfo.count });
                            }
                        }
                    }

                    // Both batches are added even when one is empty, and UpdateHeroesInfo runs
                    // after them so it sees the new heroes.
                    GameManager.instance.heroManager.AddHeroes(heroes.ToArray());
                    GameManager.instance.cardFragmentManager.AddCardFragments(frags.ToArray());
                    GlobalInfo.UpdateHeroesInfo();
                }
            }

            if (eventReceiver != null)
            {
                eventReceiver.Send();
            }
        }
    }
}
