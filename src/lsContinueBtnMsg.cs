/// <summary>
/// Creating an instance is the whole act: the constructor posts it.
/// </summary>
public class lsContinueBtnMsg : lsGameMessage
{
    public lsContinueBtnMsg()
    {
        Post();
    }
}
