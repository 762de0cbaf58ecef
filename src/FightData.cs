/// <summary>
/// Describes a fight result as data: each side's hero ids and death flags, the outcome and a list
/// of rounds. Each round holds a skill availability state and a sequence of actions, each either an
/// attack with per-target results or a buff removal.
/// </summary>
public class FightData
{
	public enum ActionTypes
	{
		ATTACK = 1,
		REMOVE_BUFF = 2
	}

	public int[] attackerIds;
	public int[] defenderIds;
	public bool[] attackerDeads;
	public bool[] defenderDeads;
	public bool isWin;
	public RoundData[] rounds;

	public class RoundData
	{
		public BattleSkillStateData battleSkillState;
		public ActionData[] actionData;

		public RoundData(BattleSkillStateData battleSkillState, ActionData[] actionData)
		{
			this.battleSkillState = battleSkillState;
			this.actionData = actionData;
		}
	}

	/// <summary>
	/// Empty base so one action array can mix attacks and buff removals; readers tell them apart by
	/// runtime type.
	/// </summary>
	public abstract class ActionData
	{
	}

	public class AttackActionData : ActionData
	{
		public bool isEnemy;
		public int pos;
		public int heroId;
		public bool isNormalAttack;
		public int skillId;
		public TargetData[] targetData;
		public BattleSkillStateData battleSkillState;
	}

	public class RemoveBuffActionData : ActionData
	{
		public struct Target
		{
			public bool isEnemy;
			public int pos;
			public int targetheroId;
			public int[] detachBuff;
		}

		public Target[] targets;
	}

	public class TargetData
	{
		public int pos;
		public int targetHeroId;
		public bool isEnemy;
		public bool miss;
		public bool critical;
		public bool dead;
		public int damage;
		public int hp;
		public int[] attachBuff;
		public int[] detachBuff;
	}

	public class BattleSkillStateData
	{
		private int attackerSkill;
		private int defenderSkill;

		public BattleSkillStateData(int attackerSkill, int defenderSkill)
		{
			this.attackerSkill = attackerSkill;
			this.defenderSkill = defenderSkill;
		}

		public bool canAttackerActSkill(int slot)
		{
			// Each bit of the mask marks one slot; example: mask 5, binary 101, allows slots 0 and
			// 2 and refuses slot 1.
			return (attackerSkill & (1 << slot)) != 0;
		}

		public bool canDefenderActSkill(int slot)
		{
			return (defenderSkill & (1 << slot)) != 0;
		}
	}
}
