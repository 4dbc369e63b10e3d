/// <summary>
/// One recent withdrawal of the marquee; the scripts read none of its fields.
/// </summary>
public class HornList
{
}
