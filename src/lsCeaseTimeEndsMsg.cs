/// <summary>
/// Posting happens in the constructor, so creating one notifies its listeners.
/// </summary>
public class lsCeaseTimeEndsMsg : lsGameMessage
{
    public lsCeaseTimeEndsMsg()
    {
        Post();
    }
}
