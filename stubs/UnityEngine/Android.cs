// Stand-in for the Android side behind AndroidJavaClass/AndroidJavaObject: the game's activity,
// which plays the two native ad SDKs the scripts call by name. A load caches an ad for a non-empty
// id; a show plays a cached ad and consumes it, else fails. Results reach the objects named TTADMgr
// and GDTAdMgr on the next frame by SendMessage. Splash and feed calls only log.
using System;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message)
        {
        }
    }

    public class AndroidJavaObject
    {
        internal object target;

        /// <summary>A method the Java object does not have throws, as the engine's bridge does.</summary>
        public void Call(string methodName, params object[] args)
        {
            MethodInfo m = target.GetType().GetMethod(methodName);
            if (m == null) throw new AndroidJavaException("java.lang.NoSuchMethodError: " + methodName);
            m.Invoke(target, args);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
            if (className != "com.unity3d.player.UnityPlayer") throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
        }

        public T GetStatic<T>(string fieldName) where T : AndroidJavaObject =>
            fieldName == "currentActivity" ? (T)new AndroidJavaObject { target = AdActivity.current } : throw new AndroidJavaException("java.lang.NoSuchFieldError: " + fieldName);
    }

    public class AdActivity
    {
        public static AdActivity current = new AdActivity();

        string ttReward, ttFullScreen, gdtReward;

        static void Reply(string receiver, params string[] messages)
        {
            Engine.NextFrame(() =>
            {
                foreach (string m in messages) GameObject.Find(receiver)?.SendMessage(m);
            });
        }

        static string Cache(string call, string adId)
        {
            Debug.Log("activity " + call + " " + adId);
            return string.IsNullOrEmpty(adId) ? null : adId;
        }

        public void loadTTRewardVideoAd(string adId) => ttReward = Cache("loadTTRewardVideoAd", adId) ?? ttReward;
        public void loadTTFullScreenVideoAd(string adId) => ttFullScreen = Cache("loadTTFullScreenVideoAd", adId) ?? ttFullScreen;
        public void loadGDTRewardVideoAd(string adId) => gdtReward = Cache("loadGDTRewardVideoAd", adId) ?? gdtReward;

        public void showTTRewardAd()
        {
            Debug.Log("activity showTTRewardAd " + ttReward);
            if (ttReward == null) Reply("TTADMgr", "TT_RV_onVideoError");
            else Reply("TTADMgr", "TT_RV_onAdShow", "TT_RV_onVideoComplete", "TT_RV_onRewardVerify", "TT_RV_onAdClose");
            ttReward = null;
        }

        public void showTTFullScreenVideoAd()
        {
            Debug.Log("activity showTTFullScreenVideoAd " + ttFullScreen);
            if (ttFullScreen == null) Reply("TTADMgr", "TT_FSV_onError");
            else Reply("TTADMgr", "TT_FSV_onAdShow", "TT_FSV_onVideoComplete", "TT_FSV_onAdClose");
            ttFullScreen = null;
        }

        public void showGDTRewardVideoAd()
        {
            Debug.Log("activity showGDTRewardVideoAd " + gdtReward);
            if (gdtReward == null) Reply("GDTAdMgr", "onError");
            else Reply("GDTAdMgr", "onADShow", "onADExpose", "onReward", "onVideoComplete", "onADClose");
            gdtReward = null;
        }

        public void loadTTSplashAd() => Debug.Log("activity loadTTSplashAd");
        public void fetchAndShowGDTSplashAd() => Debug.Log("activity fetchAndShowGDTSplashAd");
        public void loadTTFeedAd(string adId) => Debug.Log("activity loadTTFeedAd " + adId);
        public void showTTFeedAd() => Debug.Log("activity showTTFeedAd");
        public void destoryTTFeedAd() => Debug.Log("activity destoryTTFeedAd");
    }
}
