// Stand-in for NGUI's EventDelegate (plain, for running the game's scripts without the engine).
using System.Collections.Generic;

/// <summary>
/// A callback held in a list (onFinished, onClick, ...); Execute runs each one in list order. One that a scene or
/// prefab saves names a script and its method, and a copy of the object calls the copy's script.
/// </summary>
[System.Serializable]
public class EventDelegate
{
    public delegate void Callback();

    private readonly Callback mCallback;
    [UnityEngine.SerializeField] private UnityEngine.MonoBehaviour mTarget;
    [UnityEngine.SerializeField] private string mMethodName;

    public EventDelegate(Callback call)
    {
        mCallback = call;
    }

    public EventDelegate(UnityEngine.MonoBehaviour target, string methodName)
    {
        mTarget = target;
        mMethodName = methodName;
    }

    internal bool Run()
    {
        if (mCallback != null) mCallback();
        else if (mTarget != null) mTarget.GetType().GetMethod(mMethodName, System.Type.EmptyTypes).Invoke(mTarget, null);
        else return false;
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
