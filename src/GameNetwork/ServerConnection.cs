/*
 * Wraps one MsgCommunicator as a Unity component and turns its polled state into a result. After a
 * send, a coroutine checks every frame until the communicator stops communicating, then reports
 * its state and received message, either through onResponse or into a TCPMessageRequest.
 * communicator must be set before Connect or Send.
 */
using System.Collections;
using UnityEngine;

namespace GameNetwork
{
    public class ServerConnection : MonoBehaviour
    {
        public delegate void OnResponse(MsgCommunicator.State state, TCPMessage responsedMsg);

        private MsgCommunicator _comm;

        public MsgCommunicator communicator
        {
            set { _comm = value; }
        }

        public event OnResponse onResponse;

        public void Connect(string ip, int port)
        {
            _comm.Connect(ip, port);
        }

        public void Close()
        {
            if (_comm != null)
            {
                _comm.Close();
            }
        }

        /// <summary>
        /// A rejected send raises onResponse synchronously with a null message and returns false,
        /// so a handler such as Server's ends the request at once.
        /// </summary>
        public bool Send(TCPMessage msg)
        {
            if (!_comm.Send(msg))
            {
                if (onResponse != null)
                {
                    onResponse(_comm.state, null);
                }
                return false;
            }

            StartCoroutine(WaitResponse());
            return true;
        }

        private IEnumerator WaitResponse()
        {
            while (_comm.communicating)
            {
                yield return null;
            }

            if (onResponse != null)
            {
                onResponse(_comm.state, _comm.responsedMsg);
            }
        }

        /// <summary>
        /// This coroutine stores the outcome in req.response instead of raising onResponse; when
        /// the send is rejected, the response holds only the state.
        /// </summary>
        public IEnumerator Send(TCPMessageRequest req)
        {
            if (!_comm.Send(req.message))
            {
                req.response = new TCPMessageResponse(_comm.state);
                yield break;
            }

            while (_comm.communicating)
            {
                yield return null;
            }

            req.response = new TCPMessageResponse(_comm.state, _comm.responsedMsg);
        }
    }
}
