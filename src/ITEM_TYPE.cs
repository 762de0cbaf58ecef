/// <summary>
/// Item type codes: cards are 3 and fragments are 6.
/// </summary>
public enum ITEM_TYPE
{
	IT_CARD = 3,
	IT_FRAGMENT = 6,
}
