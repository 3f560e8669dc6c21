using System;
using System.Collections.Generic;

/// <summary>
/// Events keyed by any enum value. The boxed enum is the key, so equal values of different enum
/// types are different events. Listeners on destroyed objects are dropped.
/// </summary>
public static class EventManager
{
    static Dictionary<Enum, List<Delegate>> listeners = new Dictionary<Enum, List<Delegate>>();

    public static void AddListener(Enum key, Action listener) { Add(key, listener); }
    public static void AddListener<T>(Enum key, Action<T> listener) { Add(key, listener); }
    public static void AddListener<T1, T2>(Enum key, Action<T1, T2> listener) { Add(key, listener); }
    public static void AddListener<T1, T2, T3>(Enum key, Action<T1, T2, T3> listener) { Add(key, listener); }

    public static void Broadcast(Enum key)
    {
        foreach (Delegate d in GetListeners(key))
        {
            Action action = d as Action;
            if (action != null && IsAlive(d)) action();
        }
    }

    public static void Broadcast<T>(Enum key, T arg)
    {
        foreach (Delegate d in GetListeners(key))
        {
            Action<T> action = d as Action<T>;
            if (action != null && IsAlive(d)) action(arg);
        }
    }

    public static void Broadcast<T1, T2>(Enum key, T1 arg1, T2 arg2)
    {
        foreach (Delegate d in GetListeners(key))
        {
            Action<T1, T2> action = d as Action<T1, T2>;
            if (action != null && IsAlive(d)) action(arg1, arg2);
        }
    }

    public static void Broadcast<T1, T2, T3>(Enum key, T1 arg1, T2 arg2, T3 arg3)
    {
        foreach (Delegate d in GetListeners(key))
        {
            Action<T1, T2, T3> action = d as Action<T1, T2, T3>;
            if (action != null && IsAlive(d)) action(arg1, arg2, arg3);
        }
    }

    static void Add(Enum key, Delegate listener)
    {
        if (key == null || listener == null)
            return;

        List<Delegate> list;
        if (!listeners.TryGetValue(key, out list))
        {
            list = new List<Delegate>();
            listeners[key] = list;
        }
        // The same method on the same object is registered once, so a repeated Start does not
        // double its calls.
        if (!list.Contains(listener))
            list.Add(listener);
    }

    /// <summary>
    /// A copy, so listeners may be added or removed while the broadcast runs.
    /// </summary>
    static Delegate[] GetListeners(Enum key)
    {
        List<Delegate> list;
        if (key == null || !listeners.TryGetValue(key, out list))
            return new Delegate[0];

        list.RemoveAll(d => !IsAlive(d));
        return list.ToArray();
    }

    /// <summary>
    /// A listener whose object was destroyed (== null under Unity's rule) is dead.
    /// </summary>
    static bool IsAlive(Delegate d)
    {
        UnityEngine.Object target = d.Target as UnityEngine.Object;
        return ReferenceEquals(target, null) || target != null;
    }
}
