public class ChannelDetailConfig
{
    // csj, gdt or qk
    public string channel_name;
    public string channel_ad_id;
}
