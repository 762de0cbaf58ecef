/*
 * Carries a network result, its code and message, back to a Unity object: Send calls the named
 * method on the target through SendMessage, passing itself, and only logs a warning when the
 * target is gone.
 */
using UnityEngine;
using GameNetwork;

public class EventReceiver
{
    public enum CODE
    {
        Ok = 0,
        /// <summary>
        /// OK shares Ok's value of zero.
        /// </summary>
        OK = Ok,
        Requesting,
        Overtime,
        RequestFail,
        ResponseFail,
        NetworkError,
    }

    public static class Code
    {
        public const CODE OK = CODE.Ok;
    }

    GameObject _target;
    string _functionName;

    public CODE code;
    public TCPMessage message;

    public EventReceiver(GameObject target, string functionName)
    {
        _target = target;
        _functionName = functionName;
    }

    public void Send()
    {
        if (_target == null)
        {
            Log_QL.Warn("Event receiver is null. " + _functionName);
            return;
        }
        _target.SendMessage(_functionName, this, SendMessageOptions.DontRequireReceiver);
    }
}
