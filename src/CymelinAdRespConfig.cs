/// <summary>
/// An ad load reply: an error code plus the ad's two URLs.
/// </summary>
public class CymelinAdRespConfig
{
    public int err_code;
    public CymelinAdConfig ad;
}
