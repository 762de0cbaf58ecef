/*
 * Reply to entering the game, with two layouts chosen by the first byte. A non-zero code marks a
 * new player and is followed only by a byte-counted list of starter card ids. Zero is followed by
 * player id, name, first card id and sub-packets. run either rebuilds the player record and runs
 * the sub-packets, or hands the starter ids to the game manager, then signals the receiver.
 */
using System.IO;
using System.Text;
using GameNetwork.Data;
namespace GameNetwork
{
	public class SMEnterGame : SMMessage
	{
		public int errCode;
		
        public bool isNewPlayer;

        public int[] cardIds;

		public int playerId;
		public string playerName;
        public int firstCardId;
		public SMSubPackets appendPackets;
		
		public SMEnterGame()
		{
			this.msgId = (ushort)MSGID_GAMESVR.SM_ENTERGAME;
		}
		
		override public void readFromStream(Stream stream)
		{			
			BinaryReader br = new BinaryReader(stream, Encoding.Unicode);
			
            errCode = br.ReadSByte();
			// Here a non-zero code is not handled as an error: any value other than 0 selects the
			// new-player layout.
			if(errCode != 0){
                isNewPlayer = true;

                int cardCount = br.ReadByte();
                cardIds = new int[cardCount];
                for(int i = 0; i < cardCount; i++){
                    cardIds[i] = br.ReadInt32();
                }
                return;
            }
            isNewPlayer = false;

			playerId = br.ReadInt32();
			playerName = TCPMessage.readS(br);
            firstCardId = br.ReadInt32();

            appendPackets = new SMSubPackets();
            appendPackets.readFromStream(stream);
		}
		
		override public void run(EventReceiver eventReceiver)
		{
			Log_QL.Debug(GetType() + " run(). " + eventReceiver);
			if(!isNewPlayer){
				PersistentData.PlayerData playerData = new PersistentData.PlayerData()
				{ 
					playerId = playerId, 
					playerName = playerName,
                    firstCardId = firstCardId

				};
				
				
				GameManager.instance.playerManager.ResetPlayerData(playerData);

	            appendPackets.run(null);

                GameManager.instance.OnCardListChange();
			}
			else{
				GameManager.instance.SetInitCardIds(cardIds);
			}
			if (eventReceiver != null)
			{
				eventReceiver.Send();            
			}
		}		
		
	}


}
