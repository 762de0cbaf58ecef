/*
 * Pairs a target GameObject with a method name and delivers the call through Unity's SendMessage,
 * optionally passing a sender. When the target is gone it logs a warning instead. Equals and
 * GetHashCode compare both target and name, so a list can find or remove a receiver rebuilt from
 * the same pair.
 */
using UnityEngine;

public class MessageReceiver
{
    GameObject _target;
    string _functionName;

    public MessageReceiver(GameObject target, string functionName)
    {
        _target = target;
        _functionName = functionName;
    }

    public void Send()
    {
        // Unity's == also treats a destroyed GameObject as null, so a receiver that outlives its
        // target only warns.
        if (_target == null)
        {
            Log_QL.Warn("Message receiver is null. " + _functionName);
            return;
        }
        // DontRequireReceiver means a target without the named method is skipped silently.
        _target.SendMessage(_functionName, SendMessageOptions.DontRequireReceiver);
    }

    public void Send(GameObject sender)
    {
        if (_target == null)
        {
            Log_QL.Warn("Message receiver is null. " + _functionName);
            return;
        }
        _target.SendMessage(_functionName, sender, SendMessageOptions.DontRequireReceiver);
    }

    public override bool Equals(object obj)
    {
        MessageReceiver r = obj as MessageReceiver;
        if (r == null)
        {
            return false;
        }
        return r._target == _target && string.Equals(r._functionName, _functionName);
    }

    public override int GetHashCode()
    {
        return (_functionName == null ? 0 : _functionName.GetHashCode()) ^ (ReferenceEquals(_target, null) ? 0 : _target.GetHashCode());
    }
}
