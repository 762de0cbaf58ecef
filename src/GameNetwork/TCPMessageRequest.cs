/*
 * Plain holders for one request/response exchange. The coroutine Send in ServerConnection reads
 * the message from TCPMessageRequest and fills in its response. TCPMessageResponse<T> is the
 * result object that Server.Send<T> writes its success flag into.
 */
namespace GameNetwork
{
    public class TCPMessageRequest
    {
        private TCPMessage _message;
        private TCPMessageResponse _response;

        public TCPMessageRequest(TCPMessage message)
        {
            _message = message;
        }

        public TCPMessage message
        {
            get { return _message; }
        }

        /// <summary>
        /// Stays null until the coroutine Send in ServerConnection finishes.
        /// </summary>
        public TCPMessageResponse response
        {
            get { return _response; }
            set { _response = value; }
        }
    }

    public class TCPMessageResponse
    {
        private MsgCommunicator.State _state;
        private TCPMessage _message;

        /// <summary>
        /// This constructor leaves message null, as happens after a rejected send.
        /// </summary>
        public TCPMessageResponse(MsgCommunicator.State state)
        {
            _state = state;
        }

        public TCPMessageResponse(MsgCommunicator.State state, TCPMessage message)
        {
            _state = state;
            _message = message;
        }

        public MsgCommunicator.State state
        {
            get { return _state; }
        }

        public TCPMessage message
        {
            get { return _message; }
        }
    }

    public class TCPMessageResponse<T> where T : TCPMessage
    {
        public bool success;
        public TCPMessage message;
    }
}
