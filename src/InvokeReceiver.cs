/*
 * InvokeReceiver binds a MonoBehaviour, a method name and a delay, and calls the method through
 * MonoBehaviour.Invoke. InvokeReceiverManager keeps a list of them, calls them all on Invoke, and
 * removes entries by target and name.
 */
using UnityEngine;
using System.Collections.Generic;

public class InvokeReceiver
{
    MonoBehaviour _receiver;
    public MonoBehaviour receiver
    {
        get
        {
            return _receiver;
        }
    }

    string _functionName;

    public string functionName
    {
        get
        {
            return _functionName;
        }
    }

    float _delay;
    public float delay
    {
        get
        {
            return _delay;
        }
    }

    public bool isValid
    {
        get
        {
            // Valid means a receiver that still exists by Unity's null test plus a non-empty
            // method name.
            return _receiver != null && !string.IsNullOrEmpty(_functionName);
        }
    }

    public InvokeReceiver(MonoBehaviour receiver, string functionName) : this(receiver, functionName, 0.0f)
    {
    }

    public InvokeReceiver(MonoBehaviour receiver, string functionName, float delay)
    {
        this._receiver = receiver;
        this._functionName = functionName;
        _delay = delay;
    }

    public void Invoke()
    {
        if (_receiver == null)
        {
            Log_QL.Warn("Event receiver is null. ");
            return;
        }
        if (string.IsNullOrEmpty(_functionName))
        {
            Log_QL.Warn("Function name is null. ");
            return;
        }
        // Unity's Invoke schedules the call after _delay seconds rather than calling it
        // immediately.
        _receiver.Invoke(_functionName, _delay);
    }
}
public class InvokeReceiverManager
{
    MonoBehaviour _target;
    string _functionName;
    List<InvokeReceiver> _list = new List<InvokeReceiver>();
    public void Add(InvokeReceiver r)
    {
        if (r == null)
        {
            return;
        }
        _list.Add(r);
    }

    public void Remove(InvokeReceiver r)
    {
        if (r == null)
        {
            return;
        }
        Remove(r.receiver, r.functionName);
    }

    /// <summary>
    /// The target and name are kept in fields because Check, the RemoveAll predicate, receives only
    /// the entry. Besides exact matches, it also purges every entry with a destroyed receiver or an
    /// empty name.
    /// </summary>
    public void Remove(MonoBehaviour target, string functionName)
    {
        _target = target;
        _functionName = functionName;
        _list.RemoveAll(Check);

    }

    bool Check(InvokeReceiver r)
    {
        return r.receiver == null || string.IsNullOrEmpty(r.functionName) || r.receiver == _target && string.Equals(r.functionName, _functionName);
    }

    public void Invoke()
    {
        // Entries that have become invalid are still visited; each one only logs a warning.
        foreach (InvokeReceiver r in _list)
        {
            r.Invoke();
        }
    }
}
