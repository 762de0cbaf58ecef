/// <summary>
/// 武将录某品质中一行的登记状态
/// </summary>
public struct CardRegistData
{
	public int row;
	public int regist1Count;
	public int regist2Count;
	public int regist3Count;
	/// <summary>
	/// UpdateExchangeCount replaces only this field and keeps the regist counts.
	/// </summary>
	public int exchangeCount;
}
