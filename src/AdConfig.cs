using System.Collections.Generic;

/// <summary>
/// Where an ad shows (ad_index), its type, its weight among configs of the same place, and the
/// channels that serve it in fallback order.
/// </summary>
public class AdConfig
{
    public int ad_index;
    public int ad_type;
    public int ratio;
    public List<ChannelDetailConfig> channel_detail;
}
