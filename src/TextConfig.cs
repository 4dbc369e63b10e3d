/// <summary>
/// Five text strings, each named like a configuration key.
/// </summary>
public class TextConfig
{
    public string privacy_policy;
    public string user_agreement;
    public string help;
    public string rank_desc;
    public string invite_desc;
}
