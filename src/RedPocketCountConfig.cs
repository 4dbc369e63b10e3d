/// <summary>
/// The day's red envelope limits (config 8); the scripts read none of its fields.
/// </summary>
public class RedPocketCountConfig
{
}
