/// <summary>
/// Integer codes shared by the ad classes: placement indexes, the ad types ADMgr switches on, and
/// behavior codes sent in reports.
/// </summary>
public class Constants
{
    public const int AD_INDEX_WIN = 1;
    public const int AD_INDEX_BOOST = 2;
    public const int AD_INDEX_HP = 3;
    public const int AD_INDEX_LOSE = 4;
    public const int AD_INDEX_TIME_RED_POCKET = 6;
    public const int AD_INDEX_DROP_RED_POCKET = 7;

    /// <summary>
    /// ADMgr's switches need these three values to stay distinct.
    /// </summary>
    public const int AD_TYPE_FULLSCREEN = 1;
    public const int AD_TYPE_REWARD = 2;
    public const int AD_TYPE_FEED = 3;

    public const int AD_BEHAVIOR_SHOW = 1;
    public const int AD_BEHAVIOR_CLICK = 2;


    public const string GAME_MARK = "jjhb";

}
