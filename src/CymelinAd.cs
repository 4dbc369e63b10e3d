using UnityEngine;

/// <summary>
/// 青空广告页面: shows the ad QKADMgr loaded. Opening it reports the expose, the ad's button reports a
/// click, and the close button pops it and gives the reward it was handed.
/// </summary>
public class CymelinAd : BasePanel
{
    private System.Action closeCallback;

    public override void OnEnter(System.Action f1 = null)
    {
        base.OnEnter();
        closeCallback = f1;
        MonoSingleton<NetWorkMgr>.Instance.CymelinAdExposeUrl();
    }

    public void OnClickAd()
    {
        MonoSingleton<NetWorkMgr>.Instance.CymelinAdClickUrl();
    }

    public void ClosePanel()
    {
        MonoSingleton<UIMgr>.Instance.PopPanel();
        if (closeCallback != null)
        {
            closeCallback();
        }
    }
}
