/*
 * Holds listeners per exact message type. Post looks up only the runtime type, so a listener
 * registered for a base type is not called for subclasses.
 */
using System;
using System.Collections.Generic;

public static class lsMessageManager
{
    static Dictionary<Type, List<Listener>> listeners = new Dictionary<Type, List<Listener>>();

    public static void AddListener(Type messageType, Listener l)
    {
        List<Listener> list;
        if (!listeners.TryGetValue(messageType, out list))
        {
            list = new List<Listener>();
            listeners.Add(messageType, list);
        }
        // Adding the same listener twice makes it run twice per post.
        list.Add(l);
    }

    public static void DropListener(Listener l)
    {
        foreach (List<Listener> list in listeners.Values)
        {
            list.Remove(l);
        }
    }

    public static void Post(lsGameMessage msg)
    {
        List<Listener> list;
        if (!listeners.TryGetValue(msg.GetType(), out list))
        {
            return;
        }
        // Loops over a copy, so listeners added or dropped during a post don't disrupt it.
        foreach (Listener l in list.ToArray())
        {
            l(msg);
        }
    }
}
