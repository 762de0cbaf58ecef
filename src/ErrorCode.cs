/// <summary>
/// Exposes Success as an alias for EventReceiver.CODE.Ok, the zero code.
/// </summary>
public static class ErrorCode
{
    public const EventReceiver.CODE Success = EventReceiver.CODE.Ok;
}
