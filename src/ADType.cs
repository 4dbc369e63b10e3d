/// <summary>
/// Ad types by the kind of ad, as the panels name them; the values are Constants.AD_TYPE_*.
/// </summary>
public class ADType
{
    public const int TT_VIDEO = Constants.AD_TYPE_REWARD;
    public const int TT_FEED = Constants.AD_TYPE_FEED;
    public const int TP_BANER = Constants.AD_TYPE_FEED;
}
