/// <summary>
/// 卡牌碎片表的一行：集齐 fragmentCount 个可合成卡牌 cardId
/// </summary>
public class CardFragmentData
{
	public int cardFragmentId;
	public int cardId;
	public int fragmentCount;
}
