/// <summary>
/// Carries an EventID; Send passes the object to EventManager's instance only when one exists, and
/// CreateEvent simply wraps the constructor.
/// </summary>
public class EventData
{
    public EventID eid;

    public EventData(EventID eid)
    {
        this.eid = eid;
    }

    public void Send()
    {
        if(EventManager.instance() != null)
        {
            EventManager.instance().SendEvent(this);
        }
    }

    public static EventData CreateEvent(EventID eventid)
    {
        return new EventData(eventid);
    }
}
