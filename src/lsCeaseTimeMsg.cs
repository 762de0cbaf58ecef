/// <summary>
/// Constructing one posts it at once to this type's listeners.
/// </summary>
public class lsCeaseTimeMsg : lsGameMessage
{
    public lsCeaseTimeMsg()
    {
        Post();
    }
}
