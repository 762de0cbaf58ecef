/*
 * Drives one request exchange. While connecting, it expects a key message carrying a matching
 * server version; it then sends the stored request and closes after the first reply. Incoming ids
 * become messages through the game server packet factory.
 */
namespace GameNetwork
{
    public class GameMsgCommunicator : MsgCommunicator
    {
        public GameMsgCommunicator() : base()
        {
        }

        protected override void onReceiveMessage(TCPMessage msg)
        {
            // Every message, including the key, is kept as the latest response.
            _responseMsg = msg;
            if (_state == State.CONNECTING)
            {
                // Anything other than a key arriving first fails the request, while a version
                // mismatch gets its own state.
                if (!(msg is SMKey))
                {
                    _state = State.REQUESTFAIL;
                    _client.Close();
                    return;
                }
                if ((msg as SMKey).serverVersionCode != Server.versionCode)
                {
                    _state = State.VERSIONINVALID;
                    _client.Close();
                    return;
                }
                _state = State.REQUESTING;
                SendMsg(_requestMsg);
                return;
            }
            if (_state == State.REQUESTING)
            {
                _state = State.RESPONSED;
                _client.Close();
            }
        }

        protected override TCPMessage createMessage(ushort ptcl)
        {
            return GameServerPacketFactory.instance.createMessage(ptcl);
        }
    }
}
