/// <summary>
/// One ComplexText part; ComplexText reads its text, offsetY, size and lineSpace.
/// </summary>
public class ComplexTextDataItem
{
	public string text;
	public string alignment;
	public int offsetY;
	public int size;
	public int lineSpace;
	public int forceSize;
}
