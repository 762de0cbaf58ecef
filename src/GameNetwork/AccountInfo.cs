/*
 * Exposes the guest account type as the int value of ACCOUNT_TYPE.DEVICE.
 */
namespace GameNetwork
{
    public static class AccountInfo
    {
        public const int guest = (int)ACCOUNT_TYPE.DEVICE;
    }
}
