// Stand-in for the Messenger script (a global event table): listeners are kept per event name and
// per signature and run in the order they were added; a missing event or listener is no error.
using System;
using System.Collections.Generic;

public static class Messenger {

    static readonly Dictionary<string, List<Action>> listeners = new Dictionary<string, List<Action>>();

    public static void AddListener(string eventType, Action handler) {
        MessengerTable.Add(listeners, eventType, handler);
    }

    public static void RemoveListener(string eventType, Action handler) {
        MessengerTable.Remove(listeners, eventType, handler);
    }

    public static void Invoke(string eventType) {
        foreach (Action handler in MessengerTable.Snapshot(listeners, eventType))
            handler();
    }
}

public static class Messenger<T> {

    static readonly Dictionary<string, List<Action<T>>> listeners = new Dictionary<string, List<Action<T>>>();

    public static void AddListener(string eventType, Action<T> handler) {
        MessengerTable.Add(listeners, eventType, handler);
    }

    public static void RemoveListener(string eventType, Action<T> handler) {
        MessengerTable.Remove(listeners, eventType, handler);
    }

    public static void Invoke(string eventType, T arg) {
        foreach (Action<T> handler in MessengerTable.Snapshot(listeners, eventType))
            handler(arg);
    }
}

static class MessengerTable {

    public static void Add<D>(Dictionary<string, List<D>> table, string eventType, D handler) where D : Delegate {
        if (handler == null)
            return;
        List<D> list;
        if (!table.TryGetValue(eventType, out list)) {
            list = new List<D>();
            table[eventType] = list;
        }
        list.Add(handler);
    }

    // Removes the last registration of that handler, as removing from a multicast delegate does.
    public static void Remove<D>(Dictionary<string, List<D>> table, string eventType, D handler) where D : Delegate {
        List<D> list;
        if (handler == null || !table.TryGetValue(eventType, out list))
            return;
        int index = list.LastIndexOf(handler);
        if (index >= 0)
            list.RemoveAt(index);
        if (list.Count == 0)
            table.Remove(eventType);
    }

    // Listeners added or removed while an event runs take effect from its next Invoke.
    public static D[] Snapshot<D>(Dictionary<string, List<D>> table, string eventType) where D : Delegate {
        List<D> list;
        if (!table.TryGetValue(eventType, out list))
            return new D[0];
        return list.ToArray();
    }
}
