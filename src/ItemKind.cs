/// <summary>
/// Item kind codes: heroes are 3 and fragments are 6.
/// </summary>
public enum ItemKind
{
	HERO = 3,
	FRAGMENT = 6,
}
