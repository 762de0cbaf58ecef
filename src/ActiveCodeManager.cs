/// <summary>
/// Rejects null, empty, or any code holding a character that is not a letter or digit;
/// char.IsLetterOrDigit also accepts non-Latin letters.
/// </summary>
public static class ActiveCodeManager
{
    // 激活码只由字母和数字组成，真正的校验在服务器
    public static bool isEffectiveCode(string code)
    {
        if (string.IsNullOrEmpty(code))
        {
            return false;
        }
        foreach (char c in code)
        {
            if (!char.IsLetterOrDigit(c))
            {
                return false;
            }
        }
        return true;
    }
}
