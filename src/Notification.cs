/*
 * Listeners are kept per name together with their owner objects, and Post builds one EventInfo
 * from its arguments and hands it to each of them. RemoveListener matches by delegate equality, so
 * a listener added twice loses both entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Named notifications between scripts. Listeners are called in the order they were added, and a
/// listener whose owner has been destroyed is dropped.
/// </summary>
public static class Notification
{
    private static readonly Dictionary<string, List<KeyValuePair<Action<EventInfo>, UnityEngine.Object>>> listeners =
        new Dictionary<string, List<KeyValuePair<Action<EventInfo>, UnityEngine.Object>>>();

    public static void AddListener(string name, Action<EventInfo> listener, UnityEngine.Object owner)
    {
        if (!listeners.ContainsKey(name))
        {
            listeners[name] = new List<KeyValuePair<Action<EventInfo>, UnityEngine.Object>>();
        }
        listeners[name].Add(new KeyValuePair<Action<EventInfo>, UnityEngine.Object>(listener, owner));
    }

    public static void RemoveListener(string name, Action<EventInfo> listener)
    {
        if (listeners.ContainsKey(name))
        {
            listeners[name].RemoveAll(l => l.Key == listener);
        }
    }

    public static void Post(string name, params object[] args)
    {
        if (!listeners.ContainsKey(name))
        {
            return;
        }
        // Destroyed Unity objects compare equal to null, and a listener added with a null owner is
        // also removed here on the first Post without ever being called.
        listeners[name].RemoveAll(l => l.Value == null);

        EventInfo info = new EventInfo(args);
        // Iterating over a copy lets a listener add or remove listeners of this name while the
        // loop runs.
        foreach (var listener in listeners[name].ToList())
        {
            if (listener.Value != null)
            {
                listener.Key(info);
            }
        }
    }
}
