/*
 * Gives the enter-game success result the OK value of SMEnterGame.
 */
namespace GameNetwork.Login
{
    public enum GameEnterErrorCode
    {
        OK = SMEnterGame.OK,
    }
}
