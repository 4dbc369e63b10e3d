/// <summary>
/// The URLs for an ad's expose and click reports, kept as strings.
/// </summary>
public class CymelinAdConfig
{
    public string expose_url;
    public string click_url;
}
