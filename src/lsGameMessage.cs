// 消息在构造时发给该类型的所有监听者
public class lsGameMessage
{
    /// <summary>
    /// Derived constructors call this after setting fields, so listeners see them.
    /// </summary>
    protected void Post()
    {
        lsMessageManager.Post(this);
    }
}
