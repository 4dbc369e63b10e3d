/// <summary>
/// The server's item ids of the boosts.
/// </summary>
public enum ItemDefine
{
    COLOR_CHANGE = 1,
    SYSTEM_AIM = 2,
    BOMB = 3,
    SPLIT = 4,
    LUCKY_LEAF = 5,
}
