/*
 * Connects to Android activity methods, called by name, for splash, reward, fullscreen and feed
 * ads. Show methods store callbacks in fields. The TT_RV_ and TT_FSV_ methods are entry points for
 * ad events, and only a few of them act, by passing a key to CallFunc. CallFunc runs the matching
 * callback and clears it, so each stored callback runs at most once per show, however many events
 * arrive. Reward ads end in success on video complete and in failure on video error. Fullscreen
 * ads count close, complete and skip all as success. Feed and splash calls only forward to Java
 * and store nothing.
 */
using System;
using UnityEngine;

public class TTADMgr : MonoSingleton<TTADMgr>
{
    /// <summary>
    /// Keys that the event handlers pass to CallFunc to choose which stored callback to run.
    /// </summary>
    const string RV_FAIL = "rv_fail";
    const string RV_SUCCESS = "rv_success";
    const string FSV_SUCCESS = "fsv_success";

    private Action rv_fail_func;
    private Action rv_success_func;

    private Action fsv_fail_func;
    private Action fsv_success_func;



    /// <summary>
    /// An empty or unknown name matches no case and does nothing.
    /// </summary>
    private void CallFunc(string name = "")
    {
        switch(name)
        {
            case RV_FAIL:
                if (rv_fail_func != null)
                {
                    rv_fail_func();
                    // Clearing after the call means a repeated error event in the same show cannot
                    // start ADMgr's next-channel fallback twice.
                    rv_fail_func = null;
                }
                  break;
            case RV_SUCCESS:
                if (rv_success_func != null)
                {
                    rv_success_func();
                    rv_success_func = null;
                }
                break;
            case FSV_SUCCESS:
                if (fsv_success_func != null)
                {
                    fsv_success_func();
                    fsv_success_func = null;
                }
                break;
        }
    }

    public void LoadTTSplashAd()
    {
        Debug.Log("LoadTTSplashAd");
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        // No callback is stored, so nothing in this class reacts to the splash ad's result.
        jo.Call("loadTTSplashAd");
    }

/********** 激励视频 **********/
    public void LoadTTRewardVideoAd(string adId)
    {
        Debug.Log("LoadTTRewardVideoAd------>" + adId);
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("loadTTRewardVideoAd",adId);
    }

    public void ShowTTRewardAd(Action s = null, Action f = null)
    {
        // Replaces callbacks still pending from an earlier show, so only the latest caller is
        // notified.
        rv_success_func = s;
        rv_fail_func = f;
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("showTTRewardAd");
    }

/********** 全屏视频 **********/
    public void LoadTTFullScreenVideoAd(string adId)
    {
        Debug.Log("LoadTTFullScreenVideoAd------>" + adId);
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("loadTTFullScreenVideoAd", adId);
    }

    public void ShowTTFullScreenVideoAd( Action s = null)
    {
        // Only a success callback is stored, so a fullscreen show has no failure path back to
        // ADMgr.
        fsv_success_func = s;
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("showTTFullScreenVideoAd");
    }

/********** 信息流广告 **********/
    public void LoadTTFeedAd(string adId)
    {
        Debug.Log("LoadTTFeedAd------>" + adId);
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        // The ad id is passed straight to Java, and no cooldown or callback is involved.
        jo.Call("loadTTFeedAd", adId);
    }

    public void ShowTTFeedAd()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("showTTFeedAd");
    }

    public void DestoryTTFeedAd()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("destoryTTFeedAd");
    }




/******* 响应激励视频事件 ********/
    public void TT_RV_onError()
    {
    }
    public void TT_RV_onRewardVideoCached()
    {     
    }
    public void TT_RV_onRewardVideoAdLoad()
    {
      
    }
    public void TT_RV_onAdShow()
    {

    }

    public void TT_RV_onAdVideoBarClick()
    {

    }

    public void TT_RV_onAdClose()
    {

    }

    public void TT_RV_onVideoComplete()
    {
        // Success is tied to the video finishing, not to the reward-verify event below, which does
        // nothing.
        CallFunc(RV_SUCCESS);
    }

    public void TT_RV_onVideoError()
    {
        // The failure callback given to ShowTTRewardAd runs here, and ADMgr then tries its next
        // channel.
        CallFunc(RV_FAIL);
    }

    public void TT_RV_onRewardVerify()
    {

    }

    public void TT_RV_onSkippedVideo()
    {

    }

    public void TT_RV_onDownloadActive()
    {

    }

    public void TT_RV_onDownloadPaused()
    {

    }

    public void TT_RV_onDownloadFailed()
    {

    }

    public void TT_RV_onDownloadFinished()
    {

    }

    public void TT_RV_onInstalled()
    {

    }


/******* 响应全屏视频事件 ********/
    public void TT_FSV_onError()
    {

    }

    public void TT_FSV_onFullScreenVideoAdLoad()
    {

    }

    public void TT_FSV_onFullScreenVideoCached()
    {

    }

    public void TT_FSV_onAdShow()
    {

    }

    public void TT_FSV_onAdVideoBarClick()
    {

    }

    public void TT_FSV_onAdClose()
    {
        // Close, complete and skip all report success, and the first to arrive clears the
        // callback. Example: complete then close runs it once.
        CallFunc(FSV_SUCCESS);
    }

    public void TT_FSV_onVideoComplete()
    {
        CallFunc(FSV_SUCCESS);
    }

    public void TT_FSV_onSkippedVideo()
    {
        CallFunc(FSV_SUCCESS);
    }

    public void TT_FSV_onDownloadActive()
    {

    }

    public void TT_FSV_onDownloadPaused()
    {

    }

    public void TT_FSV_onDownloadFailed()
    {

    }

    public void TT_FSV_onDownloadFinished()
    {

    }

    public void TT_FSV_onInstalled()
    {

    }


}
