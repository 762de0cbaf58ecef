/// <summary>
/// Fixes three named codes at 0, 1 and 2, so reordering the members keeps their numbers.
/// </summary>
public enum StrType
{
	strTypeAtk = 0,
	strTypeDef = 1,
	strTypeHp = 2,
}
