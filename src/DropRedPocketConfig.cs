/// <summary>
/// A reward reply: the coin amount and a red envelope timer value.
/// </summary>
public class DropRedPocketConfig
{
    // 单位万分之一元
    public int coin;
    public int red_pocket_time;
}
