/*
 * HeroInfo pairs a player's card instance (HeroData) with the card template (CardData) found by
 * its heroDataId. Stats are computed on every read: the template base, plus a strengthen bonus at
 * the stored level, plus the values of equipped runes of the matching type. Strengthen and
 * Unstrengthen write levels straight into HeroData, so the next stat read reflects them.
 */
using Data;
using PersistentData;

/// <summary>
/// 武将：玩家持有的卡牌（HeroData）与其卡牌模板（CardData），属性含强化与符文加成
/// </summary>
public class HeroInfo
{
	static readonly string[] typeStrs = new string[] { "力量", "敏捷", "智力" };

	private CardData _cardData;
	private HeroData _heroData;

	public HeroInfo(CardData cardData)
	{
		_heroData = new HeroData();
		// Assigned through the setter so the fresh HeroData gets heroDataId from the template;
		// _heroData must be created first because the setter writes into it.
		this.cardData = cardData;
	}

	public HeroInfo(HeroData heroData)
	{
		_heroData = heroData;
		_cardData = DAO.CardTable.GetCardData(heroData.heroDataId);
	}

	public CardData cardData
	{
		get { return _cardData; }
		set
		{
			_cardData = value;
			_heroData.heroDataId = value.id;
		}
	}

	public HeroData heroData { get { return _heroData; } }

	public int heroId { get { return _heroData.heroId; } }
	public int heroDataId { get { return _heroData.heroDataId; } }
	/// <summary>
	/// 同类同品质的 1 级卡牌模板
	/// </summary>
	public int rootHeroDataId { get { return DAO.CardTable.GetNewId(_cardData.id, _cardData.quality, 1); } }
	public int upgradeId { get { return _cardData.upgradeId; } }
	public int typeNumber { get { return _cardData.typeNumber; } }
	/// <summary>
	/// job indexes the three-entry table, so it must be 0, 1 or 2.
	/// </summary>
	public string typeStr { get { return typeStrs[_cardData.job]; } }
	public string name { get { return _cardData.name; } }
	public string bigImg { get { return _cardData.bigImg; } }
	public string headImg { get { return _cardData.headImg; } }
	public string special { get { return _cardData.special; } }
	public int quality { get { return _cardData.quality; } }
	public int level { get { return _cardData.level; } }
	public int exp { get { return _heroData.exp; } }
	public int governing { get { return _cardData.governing; } }
	/// <summary>
	/// An upgradeId of 0 means there is no next template, which counts as max level.
	/// </summary>
	public bool isMaxLevel { get { return _cardData.upgradeId == 0; } }

	public int atkStrLevel { get { return _heroData.strLevels[(int)StrType.strTypeAtk]; } }
	public int defStrLevel { get { return _heroData.strLevels[(int)StrType.strTypeDef]; } }
	public int hpStrLevel { get { return _heroData.strLevels[(int)StrType.strTypeHp]; } }
	/// <summary>
	/// The cap is the quality's table value plus break-throughs; quality 5 (30) with topoCount 2
	/// gives 32.
	/// </summary>
	public int maxStrLevel { get { return Page.GetQualityMaxStrLevel(quality) + _heroData.topoCount; } }
	/// <summary>
	/// True only when all three stats have reached the cap.
	/// </summary>
	public bool strLevelIsFull { get { return atkStrLevel >= maxStrLevel && defStrLevel >= maxStrLevel && hpStrLevel >= maxStrLevel; } }

	public int attackPoint { get { return _cardData.atk + StrengthenAdd(StrType.strTypeAtk, _cardData.atk) + RuneAdd(RuneType.RUNE_TYPE_ATK); } }
	public int defencePoint { get { return _cardData.def + StrengthenAdd(StrType.strTypeDef, _cardData.def) + RuneAdd(RuneType.RUNE_TYPE_DEF); } }
	public int HP { get { return _cardData.hp + StrengthenAdd(StrType.strTypeHp, _cardData.hp) + RuneAdd(RuneType.RUNE_TYPE_HP); } }
	public int Hit { get { return RuneAdd(RuneType.RUNE_TYPE_HITRATE); } }
	public int dodge { get { return RuneAdd(RuneType.RUNE_TYPE_DODGERATE); } }
	public int critical { get { return RuneAdd(RuneType.RUNE_TYPE_CRIT); } }
	public int tenacity { get { return RuneAdd(RuneType.RUNE_TYPE_TOUGHRATE); } }

	public bool equipRune
	{
		get
		{
			for (int i = 0; i < _heroData.runes.Length; i++) {
				if (_heroData.runes[i] != 0) {
					return true;
				}
			}
			return false;
		}
	}

	public SkillData skill { get { return DAO.SkillTable.GetSkillData(_cardData.skill); } }
	public SkillData normalAttackSkill { get { return DAO.SkillTable.GetSkillData(_cardData.normalSkillId); } }

	public void Strengthen(int strType, int strLevel)
	{
		// Takes no range check, so strType must be 0, 1 or 2. The level is stored as given.
		_heroData.strLevels[strType] = strLevel;
	}

	public void Unstrengthen()
	{
		for (int i = 0; i < _heroData.strLevels.Length; i++) {
			_heroData.strLevels[i] = 0;
		}
	}

	/// <summary>
	/// 属性在读取时由卡牌模板、强化等级与所装备的符文算出，装备变化后无需另行缓存
	/// </summary>
	public void RecalcProperties()
	{
	}

	int StrengthenAdd(StrType strType, int baseValue)
	{
		int strLevel = _heroData.strLevels[(int)strType];
		// Level 0 means not strengthened, so the strengthen table is not read.
		if (strLevel == 0) {
			return 0;
		}
		StrengthenData data = DAO.StrengthenTable.GetStrengthenData((int)strType, strLevel);
		// Integer arithmetic truncates: base 150, perAdd 10, absAdd 5 gives 150*10/100 = 15, plus
		// 5 = 20.
		return baseValue * data.perAdd / 100 + data.absAdd;
	}

	int RuneAdd(RuneType runeType)
	{
		int value = 0;
		for (int i = 0; i < _heroData.runes.Length; i++) {
			// A slot holding 0 is empty.
			if (_heroData.runes[i] == 0) {
				continue;
			}
			RuneData rune = GameManager.instance.runeManager.GetRuneData(_heroData.runes[i]);
			// Runes the rune manager returns no data for are skipped. Every matching rune adds its
			// value, so two runes of the same type both count.
			if (rune != null && rune.runeTmp.type == runeType) {
				value += rune.runeTmp.runeValue;
			}
		}
		return value;
	}
}
