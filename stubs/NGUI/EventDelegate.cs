// Stand-in for NGUI's EventDelegate (plain, for running the game's scripts without the engine).
using System.Collections.Generic;

/// <summary>
/// A callback held in a list (onFinished, onClick, ...); Execute runs each one in list order.
/// </summary>
public class EventDelegate
{
    public delegate void Callback();

    private readonly Callback mCallback;

    public EventDelegate(Callback call)
    {
        mCallback = call;
    }

    internal bool Run()
    {
        if (mCallback == null) return false;
        mCallback();
        return true;
    }

    internal bool Holds(Callback call) => mCallback != null && mCallback.Equals(call);

    /// <summary>
    /// Runs every delegate of the list. A snapshot is run, so callbacks may change the list
    /// (Set, Add, Remove) for the next time without disturbing this run.
    /// </summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null || list.Count == 0) return;
        foreach (var del in list.ToArray())
            del?.Run();
    }

    /// <summary>Adds the callback unless the list already holds it; returns its delegate.</summary>
    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return null;
        foreach (var del in list)
            if (del != null && del.Holds(callback)) return del;
        var added = new EventDelegate(callback);
        list.Add(added);
        return added;
    }

    /// <summary>Makes the callback the list's only entry.</summary>
    public static void Set(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return;
        list.Clear();
        list.Add(new EventDelegate(callback));
    }

    internal static void Add(List<EventDelegate> list, EventDelegate del)
    {
        if (list == null || del == null || list.Contains(del)) return;
        list.Add(del);
    }

    internal static void Set(List<EventDelegate> list, EventDelegate del)
    {
        if (list == null) return;
        list.Clear();
        if (del != null) list.Add(del);
    }

    internal static bool Remove(List<EventDelegate> list, EventDelegate del) => list != null && list.Remove(del);
}
