//打开青空页面的每日限制
public class CymelinLimitConfig
{
    /// <summary>
    /// click_limit caps clicks and expo_limit caps exposures, both as plain integer counts.
    /// </summary>
    public int click_limit;
    public int expo_limit;
}
