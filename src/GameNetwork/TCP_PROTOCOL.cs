/*
 * Exposes the client's test and packet message ids as ushort constants.
 */
namespace GameNetwork
{
    public static class TCP_PROTOCOL
    {
        public const ushort TCP_TEST = (ushort)MSGID_GAMECLN.CM_TEST;
        public const ushort TCP_PACKET = (ushort)MSGID_GAMECLN.CM_PACKET;
    }
}
