/*
 * Reply to character creation. On success it decodes the new player id, name, first card id and
 * appended sub-packets. run replaces the player record with one built from those three values,
 * runs the sub-packets and raises the card-list change. A failure code is logged, and the receiver
 * is signalled in both cases.
 */
using System.IO;
using System.Text;
using GameNetwork.Data;
namespace GameNetwork
{
	public class SMCreateChar : SMMessage
	{
		public const int ERR_OK = 0;
		public const int ERR_DB_ERROR = -2;
		public const int ERR_NAME_INVALID = 1;
		public const int ERR_NAME_DUPLICATED = 2;
		public const int ERR_MAIN_CARD_INVALID = 3;

        
		public int errCode;
		
		public int playerId;
		public string playerName;
        public int firstCardId;
		public SMSubPackets appendPackets;
		
		public SMCreateChar()
		{
			this.msgId = (ushort)MSGID_GAMESVR.SM_CREATECHAR;
		}
		
		override public void readFromStream(Stream stream)
		{			
			// The reader uses UTF-16 (Encoding.Unicode) text encoding; the name is read through
			// readS with this reader.
			BinaryReader br = new BinaryReader(stream, Encoding.Unicode);
			
			errCode = br.ReadSByte();
			
			if (errCode != ERR_OK)
			{
				return;
			}
			
			playerId = br.ReadInt32();
			playerName = TCPMessage.readS(br);

            firstCardId = br.ReadInt32();
            appendPackets = new SMSubPackets();
            appendPackets.readFromStream(stream);
		}
		
		override public void run(EventReceiver eventReceiver)
		{
            
			if (errCode == ERR_OK)
			{
				PersistentData.PlayerData playerData = new PersistentData.PlayerData()
				{ 
					playerId = playerId, 
					playerName = playerName,
                    firstCardId = firstCardId

                };


				GameManager.instance.playerManager.ResetPlayerData(playerData);


                // This runs only after ResetPlayerData has installed the new record, and the
                // card-list change is raised last.
                appendPackets.run(null);
                


                GameManager.instance.OnCardListChange();
			}
            else{
            Log_QL.Debug("Create character fail." + errCode);

            }

			if (eventReceiver != null)
			{
				eventReceiver.Send();            
			}
            

            
		}		
		
	}


}
