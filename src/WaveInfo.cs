/// <summary>
/// 关卡中一波敌人：5 个位置上的武将（null 为空位）、是否为后来登场的敌方援军、阵型
/// </summary>
public class WaveInfo
{
	public HeroInfo[] heroes;
	public bool[] isEnermyFriend;
	public Data.FormationData formationData;
}
