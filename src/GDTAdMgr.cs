/*
 * Drives one channel's reward and splash ads through methods on the current Android activity,
 * called by name. The public lowercase on* methods receive the ad's outcome events.
 * showRewardVideoAD stores the success and fail callbacks for those events, and loadRewardVideoAD
 * stores the ad id used in behavior reports.
 */
using System;
using UnityEngine;

public class GDTAdMgr : MonoSingleton<GDTAdMgr>
{
    private Action successCallback;
    private Action failCallback;

    /// <summary>
    /// Set by each load and kept across shows, so reports name the id of the most recent load.
    /// </summary>
    private string _adId = "";
    public void loadRewardVideoAD(string adId = "")
    {
        _adId = adId;
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        // The named Java method must exist on the current activity, or the call fails at run time.
        jo.Call("loadGDTRewardVideoAd", adId);
    }

    public void showRewardVideoAD(Action scb = null, Action fcb = null)
    {
        // A new show replaces any callbacks still pending from an earlier show.
        successCallback = scb;
        failCallback = fcb;
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("showGDTRewardVideoAd");
    }

    public void fetchAndShowGDTSplashAd()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("fetchAndShowGDTSplashAd");
    }

    public void onADLoad()
    {
        Debug.Log("GDTAdMgr onADLoad");

    }

    public void onVideoCached()
    {
        Debug.Log("GDTAdMgr onVideoCached");
    }

    public void onADShow()
    {
        Debug.Log("GDTAdMgr onADShow");
    }

    public void onADExpose()
    {
        Debug.Log("GDTAdMgr onADExpose");
    }

    /// <summary>
    /// onReward and onVideoComplete both run the success callback and report the view; the callback
    /// is cleared after it runs, so both run at most once per show.
    /// </summary>
    public void onReward()
    {
        Debug.Log("GDTAdMgr onReward");
        if (successCallback != null)
        {
            successCallback();
            successCallback = null;
            NetWorkMgr.Instance.userBehaviorReport(_adId, Constants.AD_BEHAVIOR_SHOW, null);
        }
    }

    public void onADClick()
    {
        // Clicks are reported on every call, with no once-only guard.
        NetWorkMgr.Instance.userBehaviorReport(_adId, Constants.AD_BEHAVIOR_CLICK, null);
        Debug.Log("GDTAdMgr onADClick");
    }

    public void onVideoComplete()
    {
        Debug.Log("GDTAdMgr onVideoComplete");
        if (successCallback != null)
        {
            successCallback();
            successCallback = null;
            NetWorkMgr.Instance.userBehaviorReport(_adId, Constants.AD_BEHAVIOR_SHOW, null);
        }
    }

    public void onADClose()
    {
        Debug.Log("GDTAdMgr onADClose");
    }

    public void onError()
    {
        Debug.Log("GDTAdMgr onError");
        // Unlike the success callback, this one is kept after it runs. With ADMgr it moves the
        // index to the next channel and shows again.
        if (failCallback != null)
        {
            failCallback();
        }
    }
}
