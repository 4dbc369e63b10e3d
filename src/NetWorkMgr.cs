/*
 * Wraps the game's server API. Most public methods build a string dictionary of form fields and
 * hand it to SendPost with a callback, which parses the response data with LitJson, stores the
 * result in the DataMgr singleton and often then runs the caller's Action. SendPost shows the
 * loading panel, drops a request that repeats the previous API name and parameter values within
 * one timestamp unit, and starts the _SendPost coroutine. _SendPost adds gameMark, the openid and
 * an MD5 sign with a server-adjusted time, posts to SERVER_URL plus the API name, and unwraps a
 * RespConfig envelope, calling back only when code is 0 and data is present. SendGet is a separate
 * plain GET path used for the ad endpoint and its expose and click URLs.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// StartCoroutine is inherited through MonoSingleton, so both request coroutines run on this
/// component; callers reach it as MonoSingleton&lt;NetWorkMgr&gt;.Instance.
/// </summary>
public class NetWorkMgr : MonoSingleton<NetWorkMgr>
{
	private static NetWorkMgr instance;

	/// <summary>
	/// Prefix for every POST; _SendPost appends the API name directly, so API names start with a
	/// slash, e.g. "/user/login".
	/// </summary>
	private static string SERVER_URL = "game.adnetwork.example/V25";

	/// <summary>
	/// Name, time and parameter dictionary of the last request SendPost let through; they are
	/// updated only after the duplicate check passes, so a dropped call never moves the window.
	/// </summary>
	private string preReqApiName;

	private long preReqTime;

	private Dictionary<string, string> preReqParam;

	/// <summary>
	/// A null or empty openid returns with no request and no callback. Because the dictionary
	/// contains openid, _SendPost signs with this value instead of the one stored in DataMgr, so a
	/// login can be signed even when DataMgr has no openid.
	/// </summary>
	public void ServerLogin(string openid, string nickname, string headimgurl, string channel = "", string deviceId = "", string phoneModel = "", string isRoot = "", Action callback = null)
	{
        if (string.IsNullOrEmpty(openid))
        {
            return;
        }
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add("openid", openid);
		dictionary.Add("nickname", nickname);
		dictionary.Add("headimgurl", headimgurl);
		dictionary.Add("channel", channel);
        dictionary.Add("device_id", deviceId);
        dictionary.Add("phone_model", phoneModel);
        dictionary.Add("is_root", isRoot);
        // On success the returned user is stored with setUserInfo before the callback runs, so the
        // callback can read the new user data.
        SendPost("/user/login", dictionary, delegate(string data, string extra)
		{
			UserInfoConfig userInfoConfig = JsonMapper.ToObject<UserInfoConfig>(data);
			if (userInfoConfig != null)
			{
				MonoSingleton<DataMgr>.Instance.setUserInfo(userInfoConfig);
				if (callback != null)
				{
					callback();
				}
			}
		});
	}

	/// <summary>
	/// Sends the stored openid as openid and the incoming one as new_openid, so the sign is built
	/// from the stored openid; an empty newOpenid returns with no request.
	/// </summary>
	public void BindWeChat(string newOpenid, string nickname, string headimgurl, string channel = "", string deviceId = "", string phoneModel = "", string isRoot = "", Action callback = null)
	{
        if (string.IsNullOrEmpty(newOpenid))
        {
            return;
        }
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
		// Reads userinfo directly, so DataMgr.userinfo must be non-null when this is called.
		dictionary.Add("openid", MonoSingleton<DataMgr>.Instance.userinfo.openid);
        dictionary.Add("new_openid", newOpenid);
		dictionary.Add("nickname", nickname);
		dictionary.Add("headimgurl", headimgurl);
        dictionary.Add("channel", channel);
        dictionary.Add("device_id", deviceId);
        dictionary.Add("phone_model", phoneModel);
        dictionary.Add("is_root", isRoot);
        SendPost("/user/bindWeChat", dictionary, delegate(string data, string extra)
		{
			UserInfoConfig userInfoConfig = JsonMapper.ToObject<UserInfoConfig>(data);
			if (userInfoConfig != null)
			{
				MonoSingleton<DataMgr>.Instance.setUserInfo(userInfoConfig);
				if (callback != null)
				{
					callback();
				}
			}
		});
	}

	/// <summary>
	/// The response body is ignored, so only SendPost's shared handling applies: loading panel,
	/// time offset and error toast.
	/// </summary>
	public void Logout(Action callback = null)
	{
        SendPost("/user/logout", null, delegate (string data, string extra)
        {
        });
    }

    /// <summary>
    /// Passes true as setUserInfo's second argument, as saveHp does; the other user endpoints use
    /// its default.
    /// </summary>
    public void Resume(Action callback = null)
    {
        SendPost("/user/resume", null, delegate (string data, string extra)
        {
            UserInfoConfig userInfoConfig = JsonMapper.ToObject<UserInfoConfig>(data);
            if (userInfoConfig != null)
            {
                MonoSingleton<DataMgr>.Instance.setUserInfo(userInfoConfig,true);
                if (callback != null)
                {
                    callback();
                }
            }
        });
    }
    /// <summary>
    /// Expects data to be a JSON array of integers and replaces DataMgr.txConfig with it as a
    /// whole.
    /// </summary>
    public void gettxdw(Action callback = null)
    {
        SendPost("/user/gettxdw", null, delegate (string data, string extra)
        {
            List<int> txConfig = JsonMapper.ToObject<List<int>>(data);
            if (txConfig != null)
            {
                MonoSingleton<DataMgr>.Instance.txConfig = txConfig;
                if (callback != null)
                {
                    callback();
                }
            }
        });
    }
    /// <summary>
    /// An id of -1 and an empty key mean "not given", so with the defaults the request carries
    /// neither field.
    /// </summary>
    public void getConfigData(Action callback = null, int id = -1, string key = "")
    {
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        if (id != -1)
        {
            dictionary.Add("id", id.ToString());
        }
        if (key != "")
        {
            dictionary.Add("key", key);
        }
        SendPost("/configure/find", dictionary, delegate (string data, string extra)
        {
            UnityEngine.Debug.Log(data + "   "+ (data == "").ToString());
            // Parsing is skipped when data is an empty JSON string, array or object; the callback
            // below still runs in every case that reaches this delegate.
            if (data != "\"\"" && data != "[]" && data != "{}")
            {
                // Falls back to an empty ConfRespConfig so the field checks below run on an
                // object, not null.
                ConfRespConfig confRespConfig = JsonMapper.ToObject<ConfRespConfig>(data) ?? new ConfRespConfig();
                // Order matters: id 8 is accepted only with the today_red_pocket_up key, ids 9 and
                // 10 match on id alone, and qkad_limit is tested last, so id 9 with key qkad_limit
                // sets shareText. conf_value is parsed as nested JSON for id 8 and qkad_limit and
                // stored as a string for ids 9 and 10.
                if (confRespConfig.id == 8 && confRespConfig.conf_key == "today_red_pocket_up")
                {
                    MonoSingleton<DataMgr>.Instance.redPocketCountConfig = JsonMapper.ToObject<RedPocketCountConfig>(confRespConfig.conf_value);
                }
                else if (confRespConfig.id == 9)
                {
                    MonoSingleton<DataMgr>.Instance.shareText = confRespConfig.conf_value;
                }
                else if (confRespConfig.id == 10)
                {
                    MonoSingleton<DataMgr>.Instance.TxSign = confRespConfig.conf_value;
                } else if (confRespConfig.conf_key == "qkad_limit")
                {
                    MonoSingleton<DataMgr>.Instance.cymelinLimitInfo = JsonMapper.ToObject<CymelinLimitConfig>(confRespConfig.conf_value);
                }
                   
            }
            if (callback != null)
            {
                callback();
            }
        });
    }

    /// <summary>
    /// osType is always sent as "1"; a non-null parsed list replaces DataMgr.adConfigs.
    /// </summary>
    public void getAdConfig(Action callback = null)
    {
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary.Add("osType", "1");
        SendPost("/ad/getAd", dictionary, delegate (string data, string extra)
        {
            List<AdConfig> uc = JsonMapper.ToObject<List<AdConfig>>(data);
            if (uc != null)
            {
                MonoSingleton<DataMgr>.Instance.adConfigs = uc;
                if (callback != null)
                {
                    callback();
                }
            }
        });
    }
    
    /// <summary>
    /// action defaults to 1 and is sent as text; the returned user is stored with true as
    /// setUserInfo's second argument.
    /// </summary>
    public void saveHp(Action callback = null,int action = 1)
    {
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary.Add("action", action.ToString());
        SendPost("/user/saveHP", dictionary, delegate (string data, string extra)
        {
            UserInfoConfig userInfoConfig = JsonMapper.ToObject<UserInfoConfig>(data);
            if (userInfoConfig != null)
            {
                MonoSingleton<DataMgr>.Instance.setUserInfo(userInfoConfig, true);
                if (callback != null)
                {
                    callback();
                }
            }
        });
    }

    /// <summary>
    /// Takes no parameters; the returned user replaces the stored one before the callback.
    /// </summary>
    public void WinLevel(Action callback = null)
    {
        SendPost("/user/winLevel", null, delegate (string data, string extra)
        {
            UserInfoConfig userInfoConfig = JsonMapper.ToObject<UserInfoConfig>(data);
            if (userInfoConfig != null)
            {
                MonoSingleton<DataMgr>.Instance.setUserInfo(userInfoConfig);
                if (callback != null)
                {
                    callback();
                }
            }
        });
    }

    /// <summary>
    /// Sends the level number, default 0; the returned user replaces the stored one before the
    /// callback.
    /// </summary>
    public void getLevelAwards(Action callback = null, int level = 0)
    {
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary.Add("level", level.ToString());
        SendPost("/user/getLevelAwards", dictionary, delegate (string data, string extra)
        {
            UserInfoConfig userInfoConfig = JsonMapper.ToObject<UserInfoConfig>(data);
            if (userInfoConfig != null)
            {
                MonoSingleton<DataMgr>.Instance.setUserInfo(userInfoConfig);
                if (callback != null)
                {
                    callback();
                }
            }
        });
    }
    
    /// <summary>
    /// Fetches the whole user record with no parameters and stores it through setUserInfo.
    /// </summary>
    public void userDetail(Action callback = null)
    {
        SendPost("/user/detail", null, delegate (string data, string extra)
        {
            UserInfoConfig userInfoConfig = JsonMapper.ToObject<UserInfoConfig>(data);
            if (userInfoConfig != null)
            {
                MonoSingleton<DataMgr>.Instance.setUserInfo(userInfoConfig);
                if (callback != null)
                {
                    callback();
                }
            }
        });
    }
    /// <summary>
    /// The id captured by the delegate, not anything in the response, picks the field: 1
    /// privacy_policy, 2 user_agreement, 3 help, and any other id, including the default 0,
    /// rank_desc.
    /// </summary>
    public void TextHelp(Action callback = null,int id = 0)
    {
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary.Add("id", id.ToString());
        SendPost("/configure/find", dictionary, delegate (string data, string extra)
        {
            ConfRespConfig confRespConfig = JsonMapper.ToObject<ConfRespConfig>(data);
            if (confRespConfig != null)
            {
                if (id == 1) MonoSingleton<DataMgr>.Instance.textconfig.privacy_policy = confRespConfig.conf_value;
                else if(id == 2)MonoSingleton<DataMgr>.Instance.textconfig.user_agreement = confRespConfig.conf_value;
                else if (id == 3) MonoSingleton<DataMgr>.Instance.textconfig.help = confRespConfig.conf_value;
                else MonoSingleton<DataMgr>.Instance.textconfig.rank_desc = confRespConfig.conf_value;
                if (callback != null)
                {
                    callback();
                }
            }
        });
    }
    public void sendtx(float amount,Action callback = null)
    {
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        // Invariant culture keeps the decimal separator a dot, e.g. 1.5 is sent as "1.5" even on a
        // device whose locale writes "1,5".
        dictionary.Add("je", amount.ToString(System.Globalization.CultureInfo.InvariantCulture));
        SendPost("/user/sendtx", dictionary, delegate (string data, string extra)
        {
            UserInfoConfig userInfoConfig = JsonMapper.ToObject<UserInfoConfig>(data);
            if (userInfoConfig != null)
            {
                MonoSingleton<DataMgr>.Instance.setUserInfo(userInfoConfig);
                Debug.Log("提现申请已提交");
                if (callback != null)
                {
                    callback();
                }
            }
        });
    }
    /// <summary>
    /// Sends the OS type and DataMgr.versionCode and stores conf_value in TxSign, the field
    /// getConfigData also fills for id 10, so whichever response is handled last wins.
    /// </summary>
    public void gettx(int osType,Action callback = null)
    {
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary.Add("os_type", osType.ToString());
        dictionary.Add("version_code", MonoSingleton<DataMgr>.Instance.versionCode.ToString());
        SendPost("/configure/gettx", dictionary, delegate (string data, string extra)
        {
            ConfRespConfig confRespConfig = JsonMapper.ToObject<ConfRespConfig>(data);
            if (confRespConfig != null)
            {
                MonoSingleton<DataMgr>.Instance.TxSign = confRespConfig.conf_value;
                if (callback != null)
                {
                    callback();
                }
            }
        });
    }
    public void getOrderDetails(Action callback = null)
    {
        SendPost("/order/getList", null, delegate (string data, string extra)
        {
            // A literal false from the server, or data that parses to null, both store an empty
            // list, so this path stores a list in every branch; the callback runs either way.
            if (data != "false" )
            {
                List<OrderDetailConfig> orderDetails = JsonMapper.ToObject<List<OrderDetailConfig>>(data);
                if(orderDetails != null) MonoSingleton<DataMgr>.Instance.orderDetails = orderDetails;
                else MonoSingleton<DataMgr>.Instance.orderDetails = new List<OrderDetailConfig>();
            }
            else { MonoSingleton<DataMgr>.Instance.orderDetails = new List<OrderDetailConfig>(); }
            if (callback != null)  callback();
        });
    }

    /// <summary>
    /// hornConfig.hornLists is replaced only when parsing yields a list; on null the old list
    /// stays, yet the callback still runs.
    /// </summary>
    public void getHornList(Action callback = null)
    {
        SendPost("/order/getOrderList", null, delegate (string data, string extra)
        {
            List<HornList> hornLists = JsonMapper.ToObject<List<HornList>>(data);
            if (hornLists != null)
            {
                MonoSingleton<DataMgr>.Instance.hornConfig.hornLists = hornLists;
            }
            if (callback != null) callback();
        });
    }
    /// <summary>
    /// Posts action 1 to the saveCoin endpoint; the returned user replaces the stored one.
    /// </summary>
    public void newUserRedPocket(Action callback = null)
    {
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary.Add("action", "1");
        SendPost("/user/saveCoin", dictionary, delegate (string data, string extra)
        {
            UserInfoConfig userInfoConfig = JsonMapper.ToObject<UserInfoConfig>(data);
            if (userInfoConfig != null)
            {
                MonoSingleton<DataMgr>.Instance.setUserInfo(userInfoConfig);
                if (callback != null)
                {
                    callback();
                }
            }
        });
    }

    /// <summary>
    /// Report with no handler: type defaults to Constants.AD_BEHAVIOR_SHOW and SendPost gets a null
    /// callback, so the response only goes through shared handling. Two identical reports within
    /// the duplicate window are dropped by SendPost.
    /// </summary>
    public void userBehaviorReport(string adId, int type = Constants.AD_BEHAVIOR_SHOW, Action callback = null)
    {
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary.Add("ad_id", adId);
        dictionary.Add("type", type.ToString());
        SendPost("/user/userBehaviorReport", dictionary, null);
    }

    /// <summary>
    /// With no key, no key field is sent. invite_desc is tested in its own if, outside the else-if
    /// chain; unknown keys change nothing, and the callback runs regardless.
    /// </summary>
    public void TextDesc(Action callback = null,string key = "")
    {
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        if(key != "")dictionary.Add("key", key);
        SendPost("/configure/find", dictionary, delegate (string data, string extra)
        {
            ConfRespConfig confRespConfig = JsonMapper.ToObject<ConfRespConfig>(data) ?? new ConfRespConfig();
            if (confRespConfig.conf_key == "invite_desc")MonoSingleton<DataMgr>.Instance.textconfig.invite_desc = confRespConfig.conf_value;
            if (confRespConfig.conf_key == "privacy_policy") MonoSingleton<DataMgr>.Instance.textconfig.privacy_policy = confRespConfig.conf_value;
            else if (confRespConfig.conf_key == "user_agreement") MonoSingleton<DataMgr>.Instance.textconfig.user_agreement = confRespConfig.conf_value;
            else if (confRespConfig.conf_key == "help") MonoSingleton<DataMgr>.Instance.textconfig.help = confRespConfig.conf_value;
            else if (confRespConfig.conf_key == "rank_desc") MonoSingleton<DataMgr>.Instance.textconfig.rank_desc = confRespConfig.conf_value;
            
            if (callback != null)
            {
                callback();
            }
        });
    }

    public void CheckVersion(string versionCode, Action callback = null)
    {
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary.Add("versionCode", versionCode);
        dictionary.Add("type", "1");
        SendPost("/user/getVersion", dictionary, delegate (string data, string extra)
        {
            UpdateConfig updateConfig;
            // An empty array, empty object or empty string stores a default UpdateConfig, so
            // updateInfo is replaced even when there is no update data.
            if (data == "[]" || data == "{}" || data == "")
            {
                updateConfig = new UpdateConfig();
            } else
            {
                updateConfig = JsonMapper.ToObject<UpdateConfig>(data);
            }
            if (updateConfig != null)
            {
                MonoSingleton<DataMgr>.Instance.updateInfo = updateConfig;
                
            }
            if (callback != null)
            {
                callback();
            }
        });
    }

    /// <summary>
    /// Uses SendGet, so there is no loading panel, duplicate check, signing or RespConfig envelope,
    /// and the whole body is parsed as CymelinAdRespConfig. A null or empty adId returns before any
    /// request.
    /// </summary>
    public void GetCymelinAd(string adId = "", Action callback = null)
    {
        int osType = 1;
        if(adId == "" || adId == null)
        {
            return;
        }
        // Only device_model goes through UnityWebRequest.EscapeURL; osType is fixed at 1 and the
        // other values are concatenated as they are.
        SendGet("http://ad.adnetwork.example/ad/load?key=YOUR_AD_KEY&placement_id=" + adId + "&os_type=" + osType + "&device_id=" + MonoSingleton<DataMgr>.Instance.deviceId + 
            "&device_model=" + UnityWebRequest.EscapeURL(MonoSingleton<DataMgr>.Instance.deviceMode) + "&version=" + MonoSingleton<DataMgr>.Instance.versionCode, delegate (string data)
        {
             CymelinAdRespConfig configData= JsonMapper.ToObject<CymelinAdRespConfig>(data);
             if (configData != null)
             {
                 // err_code 0 stores the ad and runs the callback; any other code clears
                 // cymelinAdInfo without calling back, so later expose and click calls do nothing.
                 if(configData.err_code == 0)
                 {
                     MonoSingleton<DataMgr>.Instance.cymelinAdInfo = configData.ad;
                     if (callback != null)
                     {
                         callback();
                     }
                 } else
                 {
                     MonoSingleton<DataMgr>.Instance.cymelinAdInfo = null;
                 }
               }
        }); 
    }

    /// <summary>
    /// Requests the stored ad's expose_url and raises the expose counter at once, without waiting
    /// for or checking the response; does nothing when no ad is stored.
    /// </summary>
    public void CymelinAdExposeUrl()
    {
        if(MonoSingleton<DataMgr>.Instance.cymelinAdInfo != null)
        {
            SendGet(MonoSingleton<DataMgr>.Instance.cymelinAdInfo.expose_url, null);
            MonoSingleton<DataMgr>.Instance.SetQkAdExposeCount(MonoSingleton<DataMgr>.Instance.GetQkAdExposeCount() + 1);
        }
    }

    /// <summary>
    /// Same pattern for click_url and the click counter; the count rises even if the GET later
    /// fails.
    /// </summary>
    public void CymelinAdClickUrl()
    {
        if (MonoSingleton<DataMgr>.Instance.cymelinAdInfo != null)
        {
            SendGet(MonoSingleton<DataMgr>.Instance.cymelinAdInfo.click_url, null);
            MonoSingleton<DataMgr>.Instance.SetQkAdClickCount(MonoSingleton<DataMgr>.Instance.GetQkAdClickCount() + 1);
        }
    }

    public void getTimeRedPocketAwards(Action callback = null)
    {
        SendPost("/user/getTimeRedPocketAwards", null, delegate (string data, string extra)
        {
            DropRedPocketConfig configData = JsonMapper.ToObject<DropRedPocketConfig>(data);
            if (configData != null)
            {
                MonoSingleton<DataMgr>.Instance.timeRedPocketCoin = configData.coin;
                // red_pocket_time is written straight onto userinfo instead of through
                // setUserInfo, then EVENT_CHANG_USER_INFO is sent through EventData so code
                // listening for user changes can react.
                MonoSingleton<DataMgr>.Instance.userinfo.red_pocket_time = configData.red_pocket_time;
                EventData.CreateEvent(EventID.EVENT_CHANG_USER_INFO).Send();

                if (callback != null)
                {
                    callback();
                }
            }
        });
    }

    public void getAchievementRedPocketAwards(Action callback = null)
    {
        SendPost("/user/getAchievementRedPocketAwards", null, delegate (string data, string extra)
        {
            DropRedPocketConfig configData = JsonMapper.ToObject<DropRedPocketConfig>(data);
            if (configData != null)
            {
                // Stores only the coin amount; unlike getTimeRedPocketAwards it changes no user
                // field and sends no event.
                MonoSingleton<DataMgr>.Instance.dropRedPocketCoin = configData.coin;

                if (callback != null)
                {
                    callback();
                }
            }
        });
    }


    /// <summary>
    /// Sends the coin amount and action, default 1; the returned user replaces the stored one
    /// before the callback.
    /// </summary>
    public void receiveRedPocket(int coin, int action = 1, Action callback = null)
    {
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary.Add("coin", coin.ToString());
        dictionary.Add("action", action.ToString());
        SendPost("/user/receiveRedPocket", dictionary, delegate (string data, string extra)
        {
            UserInfoConfig userInfoConfig = JsonMapper.ToObject<UserInfoConfig>(data);
            if (userInfoConfig != null)
            {
                MonoSingleton<DataMgr>.Instance.setUserInfo(userInfoConfig);
                if (callback != null)
                {
                    callback();
                }
            }
        });
    }

    /// <summary>
    /// Sends prop_id; the server's updated user replaces the stored one before the callback.
    /// </summary>
    public void ReceiveProp(int prop_id, Action callback = null)
    {
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary.Add("prop_id", prop_id.ToString());
        SendPost("/user/receiveProp", dictionary, delegate (string data, string extra)
        {
            UserInfoConfig userInfoConfig = JsonMapper.ToObject<UserInfoConfig>(data);
            if (userInfoConfig != null)
            {
                MonoSingleton<DataMgr>.Instance.setUserInfo(userInfoConfig);
                if (callback != null)
                {
                    callback();
                }
            }
        });
    }

    /// <summary>
    /// Same shape as ReceiveProp, posting to consumeProp.
    /// </summary>
    public void ConsumeProp(int prop_id, Action callback = null)
    {
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary.Add("prop_id", prop_id.ToString());
        SendPost("/user/consumeProp", dictionary, delegate (string data, string extra)
        {
            UserInfoConfig userInfoConfig = JsonMapper.ToObject<UserInfoConfig>(data);
            if (userInfoConfig != null)
            {
                MonoSingleton<DataMgr>.Instance.setUserInfo(userInfoConfig);
                if (callback != null)
                {
                    callback();
                }
            }
        });
    }



    //Md5加密
    public static string MD5Encrypt(string str)
    {
        // Hashes the UTF-8 bytes and appends each byte as two lowercase hex digits, so the result
        // is always 32 characters; a byte 0x0a becomes "0a", not "a".
        var sb = "";
        var hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(str));
        foreach (var t in hash)
            sb = sb + t.ToString("x2");
        return sb;
    }

    /// <summary>
    /// The sign is the MD5 of openid, time and SIGN_KEY joined with '|', e.g. openid abc and time
    /// 100 hash abc|100| followed by the key. timeNow is an int, so _SendPost narrows its long time
    /// before calling.
    /// </summary>
    private string createSign(string openid,int timeNow)
	{
        string SIGN_KEY = "YOUR_SIGN_KEY";
        Debug.Log(openid + "|" + timeNow);
        return MD5Encrypt(openid+"|"+timeNow+"|"+SIGN_KEY);
    }

    /// <summary>
    /// Returns at once; the callback, if any, runs later and only on success.
    /// </summary>
    public void SendGet(string url, Action<string> callback = null)
    {
        StartCoroutine(_SendGet(url, callback));
    }

    private IEnumerator _SendGet(string url, Action<string> callback = null)
    {
        using UnityWebRequest webRequest = UnityWebRequest.Get(url);
        yield return webRequest.SendWebRequest();
        // On an HTTP or network error only the error is logged and the callback is not called, so
        // callers get no failure signal.
        if (webRequest.isHttpError || webRequest.isNetworkError)
        {
            Debug.Log(webRequest.error);
        }
        else
        {
            Debug.Log(webRequest.downloadHandler.text);
            if (callback != null)
            {
                callback(webRequest.downloadHandler.text);
            }

        }
    }

    /// <summary>
    /// Entry point for every server call. It shows the loading panel first; each path must hide it
    /// again, either here for a dropped duplicate or in _SendPost once the request ends.
    /// </summary>
    public void SendPost(string apiName, Dictionary<string, string> parameters = null, Action<string,string> callback = null)
    {
        if (MonoSingleton<UIMgr>.Instance != null)
        {
            MonoSingleton<UIMgr>.Instance.ShowNetloadingPanel();
        }

        long currentTimestamp = Utils.ConvertDateTimeToLong(DateTime.Now);


        // A request is a duplicate when it comes within one unit of Utils.ConvertDateTimeToLong of
        // the last request sent, has the same apiName, and each of its own keys has the same value
        // as before; only the new request's keys are compared. E.g. saveHP with action 1 at T,
        // then again at T+1 with action 1, is dropped; with action 2, or at T+2, it is sent. With
        // null parameters, any repeat of the same apiName inside the window is dropped.
        bool reqDuplicate = true;
        if (currentTimestamp - preReqTime > 1)
        {
            reqDuplicate = false;
        }
        else
        {
            if(preReqApiName == apiName)
            {
                if (parameters != null)
                {
                    foreach (var key in parameters.Keys)
                    {
                        if (preReqParam.TryGet(key) != parameters[key])
                        {
                            reqDuplicate = false;
                        }
                    }
                }
            }
            else
            {
                reqDuplicate = false;
            }
            
        }


        // A dropped duplicate hides the panel and returns without starting the coroutine or
        // calling back.
        if (reqDuplicate == true)
        {
            Debug.Log("重复的网络请求  " + apiName);
            if (MonoSingleton<UIMgr>.Instance != null)
            {
                MonoSingleton<UIMgr>.Instance.HideNetloadingPanel();
            }
            return;
        }

        // Recorded only for requests that are sent, so the window is measured from the last real
        // request.
        preReqApiName = apiName;
        preReqParam = parameters;
        preReqTime = currentTimestamp;

        StartCoroutine(_SendPost(apiName, parameters, callback));
    }

    private IEnumerator _SendPost(string apiName, Dictionary<string, string> parameters = null, Action<string,string> callback = null)
    {
        string openid = "";
        Debug.Log("apiName---->"+ SERVER_URL + apiName);
        WWWForm wwwForm = new WWWForm();
        // gameMark goes into every POST; the stored openid is added only when DataMgr holds a
        // non-empty one.
        wwwForm.AddField("gameMark", Constants.GAME_MARK);
        Debug.Log("gameMark---->" + Constants.GAME_MARK);
        if (MonoSingleton<DataMgr>.Instance != null &&
            MonoSingleton<DataMgr>.Instance.userinfo != null &&
            MonoSingleton<DataMgr>.Instance.userinfo.openid != null &&
            MonoSingleton<DataMgr>.Instance.userinfo.openid.Length > 0)
        {
            Debug.Log("openid---->" + MonoSingleton<DataMgr>.Instance.userinfo.openid);
            wwwForm.AddField("openid", MonoSingleton<DataMgr>.Instance.userinfo.openid);
            openid = MonoSingleton<DataMgr>.Instance.userinfo.openid;
        }

        if (parameters != null)
        {
            foreach (string key in parameters.Keys)
            {
                Debug.Log(key+"---->"+parameters[key]);
                wwwForm.AddField(key, parameters[key]);
                // A caller-supplied openid overrides the stored one for signing.
                if(key=="openid") openid = parameters[key];
            }
        }

        // Requests without any openid are sent unsigned. The time is local time plus
        // serverTimeDiff, and the same adjusted value is both hashed into sign and sent as time.
        if (openid != "")
        {
            long time = Utils.ConvertDateTimeToLong(DateTime.Now);
            time += MonoSingleton<DataMgr>.Instance.serverTimeDiff;
            string sign = createSign(openid, (int)time);
            wwwForm.AddField("sign", sign);
            Debug.Log("sign---->"+ sign);
            wwwForm.AddField("time", time.ToString());
            Debug.Log("sign---->" + time.ToString());
        }
        


        using UnityWebRequest webRequest = UnityWebRequest.Post(SERVER_URL + apiName, wwwForm);
        yield return webRequest.SendWebRequest();
        // On failure a toast is shown and the panel hidden; the callback is not invoked.
        if (webRequest.isHttpError || webRequest.isNetworkError)
        {
            Debug.Log(webRequest.isHttpError);
            Debug.Log(webRequest.isNetworkError);
            Debug.Log("网络错误");
            if (MonoSingleton<LTToastManager>.Instance != null)
            {
                MonoSingleton<LTToastManager>.Instance.ShowToast("网络错误");
            }
            if (MonoSingleton<UIMgr>.Instance != null)
            {
                MonoSingleton<UIMgr>.Instance.HideNetloadingPanel();
            }
        }
        else
        {
            Debug.Log(webRequest.downloadHandler.text);
            // The envelope is read with Unity's JsonUtility, while callbacks parse its data string
            // with LitJson.
            RespConfig configData = JsonUtility.FromJson<RespConfig>(webRequest.downloadHandler.text);


            
            // A non-zero ts resets the clock offset used for the next sign, e.g. ts 1000 against a
            // local 990 gives serverTimeDiff 10.
            if (configData.ts != 0)
            {
                MonoSingleton<DataMgr>.Instance.serverTimeDiff = configData.ts - (int)Utils.ConvertDateTimeToLong(DateTime.Now);
            }
            
            if (MonoSingleton<UIMgr>.Instance != null)
            {
                MonoSingleton<UIMgr>.Instance.HideNetloadingPanel();
            }
            // Callbacks run only when code is 0 and data is non-null; otherwise the server's msg
            // is logged and toasted, and none of the per-endpoint handling runs.
            if (configData.code == 0 && configData.data != null)
            {
                if (callback != null)
                {
                    callback(configData.data,configData.extra);
                }
            }
            else
            {
                Debug.Log(configData.msg);
                if (MonoSingleton<LTToastManager>.Instance != null)
                {
                    MonoSingleton<LTToastManager>.Instance.ShowToast(configData.msg);
                }
            }
        }
    }

    /// <summary>
    /// Response envelope: code 0 means success, ts is the server time used for the offset, msg is
    /// shown on failure, and data and extra are passed to the callback as strings.
    /// </summary>
    [Serializable]
    public class RespConfig
    {
        public int code;

        public int ts;

        public string msg;

        public string data;

        public string extra;
    }
}
