/// <summary>
/// Sets the shared static scale before posting, so listeners can read it.
/// </summary>
public class lsTimeScaleMsg : lsGameMessage
{
    public static int globalTimeScale = 1;

    public lsTimeScaleMsg(int scale)
    {
        globalTimeScale = scale;
        Post();
    }
}
