/// <summary>
/// 玩家持有的一种卡牌碎片
/// </summary>
public class CardFragmentInfo
{
	public CardFragmentData cardFragmentData;
	public Data.CardData cardData;
	public int cardFragmentCount;

	public CardFragmentInfo(GameNetwork.Data.CardFragment fragment)
	{
		// The fragment id must exist in the fragment table: a missing row gives null, and the next
		// line reads its cardId.
		cardFragmentData = DAO.CardFragmentListTable.GetCardData(fragment.cardFragmentId);
		cardData = DAO.CardTable.GetCardData(cardFragmentData.cardId);
		cardFragmentCount = fragment.cardFragmentCount;
	}
}
