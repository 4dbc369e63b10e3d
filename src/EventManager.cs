using System.Collections.Generic;

/// <summary>
/// Sends each event to every observer registered for its id.
/// </summary>
public class EventManager
{
    private static EventManager _instance = new EventManager();

    private Dictionary<EventID, List<EventObserver>> observers = new Dictionary<EventID, List<EventObserver>>();

    public static EventManager instance()
    {
        return _instance;
    }

    public static void Register(EventObserver observer, EventID eid)
    {
        if (!_instance.observers.ContainsKey(eid))
        {
            _instance.observers.Add(eid, new List<EventObserver>());
        }
        if (!_instance.observers[eid].Contains(observer))
        {
            _instance.observers[eid].Add(observer);
        }
    }

    public static void Remove(EventObserver observer)
    {
        foreach (List<EventObserver> list in _instance.observers.Values)
        {
            list.Remove(observer);
        }
    }

    public void SendEvent(EventData data)
    {
        if (!observers.ContainsKey(data.eid))
        {
            return;
        }
        // A copy, so an observer may register or remove while the event is sent.
        foreach (EventObserver observer in new List<EventObserver>(observers[data.eid]))
        {
            observer.HandleEvent(data);
        }
    }
}
