/*
 * Keeps the player's and the server's shared data on one object that survives scene loads, and
 * answers lookups on that data. Other classes read and write its public fields directly.
 * setUserInfo and setDiffCoin also send change events so that listeners can react.
 * GetAdIdByAdIndex picks an ad config by weighted random choice. The pause and counter methods
 * keep their values in PlayerPrefs.
 */
using System.Collections.Generic;
using System;
using LTGUI;
using UnityEngine;

/// <summary>
/// 一直存在的数据类
/// </summary>
public class DataMgr : MonoSingleton<DataMgr>
{
    public int versionCode = 10;

    private static DataMgr instance;

    public UserInfoConfig userinfo;


    public double diffCoin;

    //服务端时间和本地时间的差值
    public int serverTimeDiff;

    public BoostType boostType;

    public TextConfig textconfig;

    //掉落红包的钱数
    public int dropRedPocketCoin;
    //时段红包的钱数
    public int timeRedPocketCoin;

    public List<int> txConfig;


    //订单详情数据
    public List<OrderDetailConfig> orderDetails;
    // 跑马灯
    public HornConfig hornConfig;
    // 红包计数器
    public RedPocketCountConfig redPocketCountConfig;

    public List<AdConfig> adConfigs;

    public bool IsRestart;

    // 更新服务端的版本信息
    public UpdateConfig updateInfo;

    public CymelinAdConfig cymelinAdInfo;
    //打开青空页面的每日限制
    public CymelinLimitConfig cymelinLimitInfo;


	public bool touchGuideMaskArea;

    public string deviceId;
    public string deviceMode;

	// 领取随机奖励文案
	public string shareText;

    public string TxSign;

    void Start()
    {
        // Keeps this object, and therefore its data, alive through scene loads such as UIMgr's
        // game restart.
        DontDestroyOnLoad(gameObject);
        // Each of these fields is replaced here with a fresh, empty instance.
        userinfo = new UserInfoConfig();
        textconfig = new TextConfig();
        txConfig = new List<int>();
        hornConfig = new HornConfig();
        redPocketCountConfig = new RedPocketCountConfig();
        cymelinLimitInfo = new CymelinLimitConfig();
    }

    public int GetPropCountWithType(BoostType t)
    {
        // Maps the boost to its ItemDefine id, then returns the value of the first userinfo.prop
        // entry with that id. Unmapped boosts and items the player does not own both return 0.
        int boostTypeId = 0;
        switch (t)
        {
            case BoostType.ColorBallBoost:
                boostTypeId = (int)ItemDefine.COLOR_CHANGE;
                break;
            case BoostType.AimBoost:
                boostTypeId = (int)ItemDefine.SYSTEM_AIM;
                break;
            case BoostType.Bomb:
                boostTypeId = (int)ItemDefine.BOMB;
                break;
            case BoostType.Split:
                boostTypeId = (int)ItemDefine.SPLIT;
                break;
            case BoostType.Leaf:
                boostTypeId = (int)ItemDefine.LUCKY_LEAF;
                break;
        }

        if (boostTypeId == 0)
        {
            return 0;
        }

        for (int i = 0; i < userinfo.prop.Count; i++)
        {
            if (userinfo.prop[i].item_id == boostTypeId)
            {
                return userinfo.prop[i].value;
            }
        }

        return 0;
    }


    //传入位置，和广告类型，  得到 具体的广告配置包括： channel_ad_id     4  3    视频 黄金结算
    public AdConfig GetAdIdByAdIndex(int adIdx, int adType)
    {
        List<AdConfig> spots = new List<AdConfig>();
        Debug.Log("adIdx:" + adIdx + ",adType" + adType);
        foreach (AdConfig s in adConfigs)
        {
            if (s.ad_index == adIdx && s.ad_type == adType)
                spots.Add(s);
        }

        if (spots.Count == 0)
        {
            Debug.Log("找不到 channel_ad_id   adIdx =" + adIdx + " , adType = " + adType);
            return null;
        }

        if (spots.Count == 1)
        {
            return spots[0];
        }

        int ratioSum = 0;
        for (int k = 0; k < spots.Count; k++)
        {
            ratioSum += spots[k].ratio;
        }

        // The integer Random.Range excludes its upper bound, hence the +1.
        int rad = UnityEngine.Random.Range(1, ratioSum + 1);

        int tempVal = 0;
        for (int i = 0; i < spots.Count; i++)
        {
            if (rad > tempVal && rad <= tempVal + spots[i].ratio)
            {
                return spots[i];
            }
            tempVal += spots[i].ratio;
        }

        Debug.Log("概率随机算法有问题！");
        // Reached when no interval holds the roll. For example, if every ratio is 0, Range(1, 1)
        // returns 1, every interval is empty, and the first match is returned.
        return spots[0];
    }

    public void setUserInfo(UserInfoConfig u, bool isResume = false)
    {
        if (!isResume)
        {
            // Computed before userinfo is replaced, so the result is new coins minus old coins:
            // going from 10.00 to 12.50 sets 2.50. A resume skips this step and leaves diffCoin as
            // it was.
            setDiffCoin(u.coin - userinfo.coin);
        }
        userinfo = u;
        EventData.CreateEvent(EventID.EVENT_CHANG_USER_INFO).Send();
    }

    public void setDiffCoin(double coin)
    {
        diffCoin = coin;
        EventData.CreateEvent(EventID.EVENT_CHANG_DIFF_COIN).Send();
    }

    public void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            // 保存当前时间
            PlayerPrefs.SetInt("pause_time", (int)Utils.ConvertDateTimeToLong(DateTime.Now));
        }
        else
        {
            // 恢复，计算时间
            int t = PlayerPrefs.GetInt("pause_time", 0);
            int t2 = (int)Utils.ConvertDateTimeToLong(DateTime.Now);

            // The splash ad loads only when a pause was recorded and the resume comes at least 120
            // converter units later. The stored time is then zeroed, so one pause triggers at most
            // one load.
            if (t != 0 && ((t2 - t) >= 120))
            {
                PlayerPrefs.SetInt("pause_time", 0);
                MonoSingleton<TTADMgr>.Instance.LoadTTSplashAd();
            }
        }
    }

    public String date()
    {
        // Counter keys include the local short date, so each new day starts from 0. The date text
        // follows the device's culture.
        return DateTime.Now.ToShortDateString();
    }

    // 获取 青空广告页面 的 广告请求展示次数
    public int GetQkAdExposeCount()
    {
        return PlayerPrefs.GetInt("expose_" + date(), 0);
    }

    public void SetQkAdExposeCount(int val = 0)
    {
        // Negative values are ignored, and the stored count stays unchanged. The click setter
        // below works the same way.
        if (val < 0)
        {
            return;
        }
        PlayerPrefs.SetInt("expose_" + date(), val);
    }

    // 青空广告页面 的 广告点击次数

    public int GetQkAdClickCount()
    {
        return PlayerPrefs.GetInt("click_" + date(), 0);
    }

    public void SetQkAdClickCount(int val = 0)
    {
        if (val < 0)
        {
            return;
        }
        PlayerPrefs.SetInt("click_" + date(), val);
    }


}
