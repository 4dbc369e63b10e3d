/// <summary>
/// The ids EventManager groups observers by; each observer registers per id.
/// </summary>
public enum EventID
{
    EVENT_CHANG_USER_INFO,
    EVENT_CHANG_DIFF_COIN,
}
