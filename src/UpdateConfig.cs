/// <summary>
/// A released newer version, or empty; the scripts read none of its fields.
/// </summary>
public class UpdateConfig
{
}
