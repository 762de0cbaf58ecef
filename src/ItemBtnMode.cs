/// <summary>
/// How an item's background shows: normal (HighLight) or grayed (DarkLight).
/// </summary>
public enum ItemBtnMode
{
    HighLight,
    DarkLight
}
