/// <summary>
/// 武将录某品质的各行登记状态，下标与 CardRegisterTable.GetCardRegister 的行一致
/// </summary>
public class CardRegistQualityData
{
	public CardRegistData[] datas;
}
