/// <summary>
/// How many of an item (an ItemDefine id) the user holds.
/// </summary>
public class PropConfig
{
    public int item_id;
    public int value;
}
