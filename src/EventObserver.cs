/// <summary>
/// Receives the events EventManager sends for the ids it registered for.
/// </summary>
public interface EventObserver
{
    void HandleEvent(EventData resp);
}
