// Stand-in for NGUI's EventDelegate: a callback kept in a list, run when an event (e.g. a tween's end) fires.
using System.Collections.Generic;

public class EventDelegate
{
    public delegate void Callback();

    public Callback callback;

    public EventDelegate(Callback call) { callback = call; }

    public void Execute() { if (callback != null) callback(); }

    /// <summary>Runs every delegate in the list, from a copy, so a callback may change the list.</summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (EventDelegate d in list.ToArray()) if (d != null) d.Execute();
    }

    /// <summary>Makes the callback the list's only delegate.</summary>
    public static void Set(List<EventDelegate> list, Callback call)
    {
        list.Clear();
        if (call != null) list.Add(new EventDelegate(call));
    }
}
