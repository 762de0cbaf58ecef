/// <summary>
/// Result code enum with one member, where zero means success.
/// </summary>
public enum ERROR_CODE
{
    SUCCESS = 0,
}
