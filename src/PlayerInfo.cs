public static class PlayerInfo
{
    // 上阵人数 (第5个是助战好友)
    public const int teamSize = 5;
}
