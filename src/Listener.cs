/// <summary>
/// Callback type that receives an lsGameMessage.
/// </summary>
public delegate void Listener(lsGameMessage msg);
