using Data;

/// <summary>
/// 战斗中按技能 id 取技能数据
/// </summary>
public class SkillDataManager
{
	public SkillData GetSkillData(int skillId)
	{
		return DAO.SkillTable.GetSkillData(skillId);
	}
}
