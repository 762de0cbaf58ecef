/// <summary>
/// Message carrying a uid and a lock flag; its constructor calls Post, so creating one posts it.
/// </summary>
public class LockRuneMessage : lsGameMessage
{
    public int uId;
    public int lockUnlock;

    public LockRuneMessage(int uId, int lockUnlock)
    {
        this.uId = uId;
        this.lockUnlock = lockUnlock;
        Post();
    }
}
