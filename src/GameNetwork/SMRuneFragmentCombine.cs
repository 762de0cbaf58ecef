/*
 * Decodes the result of combining rune fragments into a rune: the new item, the remaining fragment
 * count and the money. On success run extracts the RuneInfo from the item, builds RuneData through
 * the rune manager and adds it, then stores the fragment count and money.
 */
using System.IO;

namespace GameNetwork
{
public class SMRuneFragmentCombine : SMMessage
{
	/// <summary>
	/// These are static readonly rather than const, so they cannot be used as switch case labels.
	/// </summary>
	public static readonly int ERR_OK                         = 0;
	public static readonly int ERR_SERVER_INTERNAL_ERROR      = -1;
	public static readonly int ERR_FRAGMENT_TEMPLATE_NOT_FOUND= 1;
	public static readonly int ERR_FRAGMENT_NOT_ENOUGH        = 2;
	public static readonly int ERR_MONEY_NOT_ENOUGH           = 3;

	public int errCode;

    public ItemInfo item;
    public int flagmentCount;
	public int money;

    public SMRuneFragmentCombine()
    {
		msgId = (ushort)MSGID_GAMESVR.SM_RUNE_FRAGMENTCOMBINE;
    }
	
    public override void readFromStream(Stream stream)
    {
		 BinaryReader br = new BinaryReader(stream);
		 errCode = br.ReadSByte();
		 if(errCode != ERR_OK) return;
         int kind = br.ReadByte();
         item = ItemInfoFactory.Create(kind);
         item.item.read(br);
         flagmentCount = br.ReadInt32();
		 money = br.ReadInt32();
    }
	
    public override void run(EventReceiver eventReceiver)
    {
		if( errCode == ERR_OK){
			// If the item yields no RuneInfo, or InitRuneData returns null, no rune is added, but
			// the fragment count and money are still updated.
			GameNetwork.Data.RuneInfo runeInfo = item.GetItem<GameNetwork.Data.RuneInfo>();    
		    if( runeInfo != null){
                global::Data.RuneData runeData = GameManager.instance.runeManager.InitRuneData(runeInfo);
				if(runeData != null){
                    GameManager.instance.runeManager.AddRune(runeData);
				}
			}
			GameManager.instance.playerManager.playerData.runeFragmentCount = flagmentCount;
            GameManager.instance.playerManager.money = money;
		}
		if(eventReceiver != null)
			eventReceiver.Send();
    }
}
}
