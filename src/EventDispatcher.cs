/*
 * global is the shared instance that NoteScript and TimeTick dispatch through. Dispatch loops over
 * a copy, so a listener may add or remove listeners while it runs, and it skips listeners whose
 * Action type differs from T.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 事件分发: listeners by event name; Dispatch calls every listener of that name with the data.
/// </summary>
public class EventDispatcher
{
    public static EventDispatcher global = new EventDispatcher();

    private Dictionary<string, List<Delegate>> listeners = new Dictionary<string, List<Delegate>>();

    public void AddListener<T>(string name, Action<T> listener)
    {
        if (!listeners.ContainsKey(name))
        {
            listeners[name] = new List<Delegate>();
        }
        // A listener added twice runs twice; RemoveListener takes out one copy.
        listeners[name].Add(listener);
    }

    public void RemoveListener<T>(string name, Action<T> listener)
    {
        if (listeners.ContainsKey(name))
        {
            listeners[name].Remove(listener);
        }
    }

    public void Dispatch<T>(string name, T data)
    {
        if (!listeners.ContainsKey(name))
        {
            return;
        }
        foreach (Delegate listener in listeners[name].ToArray())
        {
            Action<T> action = listener as Action<T>;
            if (action != null)
            {
                action(data);
            }
        }
    }
}
