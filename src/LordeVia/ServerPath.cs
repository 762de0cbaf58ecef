/*
 * The address is a static field, not a constant, so it can be reassigned at run time.
 */
namespace LordeVia.Common
{
    public static class ServerPath
    {
        // 登录服务器地址
        public static string ServerIp = "127.0.0.1";
    }
}
