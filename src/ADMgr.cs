/*
 * Loads and shows ads for three ad types (reward, fullscreen, feed) across an ordered list of
 * channels. Load stores the config for a type, resets that type's channel index to 0, and asks
 * each listed channel's manager to preload. Loads for the same channel and type are throttled by
 * one-second cooldowns, which Update counts down. Show tries the channel at the stored index, and
 * each failure callback advances the index and calls Show again. Load must run for a type before
 * Show can do anything for it, and only Load moves the index back to the first channel.
 */
using LitJson;
using System;
using UnityEngine;

public class ADMgr : MonoSingleton<ADMgr>
{
    /// <summary>
    /// One config per ad type, which Load replaces and Show reads. It stays null until Load
    /// receives a config of that type.
    /// </summary>
    AdConfig reward_cfg;
    AdConfig fullscreen_cfg;
    AdConfig feed_cfg;

    /// <summary>
    /// Position in the stored config's channel_detail list that Show tries next. Load sets it to 0,
    /// and each failure callback in Show adds one.
    /// </summary>
    int reward_channel_idx;
    int fullscreen_channel_idx;
    int feed_channel_idx;


    /// <summary>
    /// Seconds left before the same channel may load the same ad type again. The loaders set these
    /// to 1 and Update counts them down.
    /// </summary>
    float loadTTFeedCdTime = 0;
    float loadTTRewardCdTime = 0;
    float loadTTFullCdTime = 0;

    float loadGDTFeedCdTime = 0;
    float loadGDTRewardCdTime = 0;
    float loadGDTFullCdTime = 0;

    float loadQKFeedCdTime = 0;
    float loadQKRewardCdTime = 0;
    float loadQKFullCdTime = 0;

    private void Update()
    {
        // A counter stops falling once it is at or below zero, so it can end slightly negative,
        // which the loaders' <= 0 tests accept. For example, 0.02 minus a 0.033 frame gives
        // -0.013.
        if (loadTTFeedCdTime > 0) loadTTFeedCdTime -= Time.deltaTime;
        if (loadTTRewardCdTime > 0) loadTTRewardCdTime -= Time.deltaTime;
        if (loadTTFullCdTime > 0) loadTTFullCdTime -= Time.deltaTime;

        if (loadGDTFeedCdTime > 0) loadGDTFeedCdTime -= Time.deltaTime;
        if (loadGDTRewardCdTime > 0) loadGDTRewardCdTime -= Time.deltaTime;
        if (loadGDTFullCdTime > 0) loadGDTFullCdTime -= Time.deltaTime;

        if (loadQKFeedCdTime > 0) loadQKFeedCdTime -= Time.deltaTime;
        if (loadQKRewardCdTime > 0) loadQKRewardCdTime -= Time.deltaTime;
        if (loadQKFullCdTime > 0) loadQKFullCdTime -= Time.deltaTime;
    }

    private AdConfig getCfg(int adType)
    {
        // An unknown type gives null, which makes Show return before anything else runs.
        switch (adType)
        {
            case Constants.AD_TYPE_REWARD: return reward_cfg;
            case Constants.AD_TYPE_FULLSCREEN: return fullscreen_cfg;
            case Constants.AD_TYPE_FEED: return feed_cfg;
        }
        return null;
    }

    private void setCfg(AdConfig cfg)
    {

        switch (cfg.ad_type)
        {
            case Constants.AD_TYPE_REWARD: reward_cfg = cfg; break;
            case Constants.AD_TYPE_FULLSCREEN: fullscreen_cfg = cfg; break;
            case Constants.AD_TYPE_FEED: feed_cfg = cfg; break;
        }
    }

    private int getChannelIdx(int adType)
    {
        // -1 for an unknown type is never used as an index, because getCfg returns null for that
        // type and Show stops first.
        switch (adType)
        {
            case Constants.AD_TYPE_REWARD: return reward_channel_idx;
            case Constants.AD_TYPE_FULLSCREEN: return fullscreen_channel_idx;
            case Constants.AD_TYPE_FEED: return feed_channel_idx;
        }
        return -1;
    }

    private void setChannelIdx(int adType, int idx)
    {
        // Unknown types are ignored and no field changes.
        switch (adType)
        {
            case Constants.AD_TYPE_REWARD: reward_channel_idx = idx; break;
            case Constants.AD_TYPE_FULLSCREEN: fullscreen_channel_idx = idx; break;
            case Constants.AD_TYPE_FEED: feed_channel_idx = idx; break;
        }
    }

    public void Load(AdConfig cfg = null)
    {
        // A null config only logs, and the stored config and index for every type stay as they
        // were.
        if (cfg == null)
        {
            Debug.Log("Ad cfg is null");
            return;
        }
        setCfg(cfg);
        // Resetting here makes the next Show for this type start again from the first listed
        // channel.
        setChannelIdx(cfg.ad_type, 0);
        Debug.Log("ADMgr Load " + cfg.ad_index + "--->" + cfg.ad_type);
        // Every listed channel is asked to load, not just the first, so a later channel in Show's
        // fallback chain already has a load request. Names other than csj, gdt and qk are skipped.
        for (int i = 0; i < cfg.channel_detail.Count; i++)
        {
            ChannelDetailConfig cdc = cfg.channel_detail[i];

            if (cdc.channel_name == "csj")
            {
                LoadCSJ(cfg.ad_type, cdc);
            }
            else if (cdc.channel_name == "gdt")
            {
                LoadGDT(cfg.ad_type, cdc);
            }
            else if (cdc.channel_name == "qk")
            {
                LoadQK(cfg.ad_type, cdc);
            }
        }
    }

    private void LoadCSJ(int adType, ChannelDetailConfig cdc)
    {
        // A reward or fullscreen request calls TTADMgr's loader, while feed only starts its
        // cooldown. Example: a reward Load at t=0 sets the counter to 1, and a second Load at
        // t=0.5 finds 0.5 > 0 and sends no request.
        if (adType == Constants.AD_TYPE_REWARD && loadTTRewardCdTime <= 0)
        {
            loadTTRewardCdTime = 1;
            TTADMgr.Instance.LoadTTRewardVideoAd(cdc.channel_ad_id);
        }
        else if (adType == Constants.AD_TYPE_FULLSCREEN && loadTTFullCdTime <= 0)
        {
            loadTTFullCdTime = 1;
            TTADMgr.Instance.LoadTTFullScreenVideoAd(cdc.channel_ad_id);
        }
        else if (adType == Constants.AD_TYPE_FEED && loadTTFeedCdTime <= 0)
        {
            loadTTFeedCdTime = 1;
        }
    }

    private void ShowCSJ(int adType, Action successCB = null, Action failCB = null)
    {
        // The fullscreen path passes only successCB, so Show's move to the next channel can come
        // from here only for reward ads. Other types do nothing.
        if (adType == Constants.AD_TYPE_REWARD)
        {
            TTADMgr.Instance.ShowTTRewardAd(successCB, failCB);
        }
        else if (adType == Constants.AD_TYPE_FULLSCREEN)
        {
            TTADMgr.Instance.ShowTTFullScreenVideoAd(successCB);
        }
    }

    private void LoadGDT(int adType, ChannelDetailConfig cdc)
    {
        // Any other case, including a reward load still cooling down, reaches the log line.
        if (adType == Constants.AD_TYPE_REWARD && loadGDTRewardCdTime <= 0)
        {
            loadGDTRewardCdTime = 1;
            GDTAdMgr.Instance.loadRewardVideoAD(cdc.channel_ad_id);
        }
        else
        {
            Debug.Log("不支持的广点通广告类型！");
        }
    }
    private void LoadQK(int adType, ChannelDetailConfig cdc)
    {
        // Same shape as LoadGDT: only reward loads are sent, at most one per second.
        if (adType == Constants.AD_TYPE_REWARD && loadQKRewardCdTime <= 0)
        {
            loadQKRewardCdTime = 1;
            QKADMgr.Instance.LoadRewardVideoAD(cdc.channel_ad_id);
        }
        else
        {
            Debug.Log("不支持的晴空广告类型！");
        }
    }

    private void ShowQK(int adType, Action successCB = null, Action failCB = null)
    {
        // Only reward ads are forwarded, and the failure callback reaches QKADMgr, which calls it
        // when its limits are reached.
        if (adType == Constants.AD_TYPE_REWARD)
        {
            QKADMgr.Instance.ShowRewardVideoAD(successCB, failCB);
        }
        else
        {
            Debug.Log("不支持的晴空广告类型！");
        }
    }

    private void ShowGDT(int adType, Action successCB = null, Action failCB = null)
    {
        // Only reward ads are forwarded, and failures come back through GDTAdMgr.onError.
        if (adType == Constants.AD_TYPE_REWARD)
        {
            GDTAdMgr.Instance.showRewardVideoAD(successCB, failCB);
        }
        else
        {
            Debug.Log("不支持的广点通广告类型！");
        }
    }
    public void Destory(int adType)
    {

    }

    /// <summary>
    /// Shows the ad at the current channel index. Each failure callback moves the index up by one
    /// and calls Show again, so channels are tried in list order until one succeeds or the list
    /// runs out. At the end of the list it calls failCB.
    /// </summary>
    public void Show(int adType, Action successCB = null, Action failCB = null)
    {
        // The index is read before the config, but it is used only after the null check below.
        int channel_idx = getChannelIdx(adType);
        AdConfig cfg = getCfg(adType);
        // Without a stored config, neither callback runs.
        if (cfg == null)
        {
            return;
        }
        Debug.Log("ADMgr Show " + cfg.ad_index + "--->" + adType);
        Debug.Log("channel_idx " + channel_idx);
        // This branch is reached when an empty list is given, or after every channel has failed.
        // Example: with two channels that both fail, the index goes 0, 1, 2, and 2 >= 2 calls
        // failCB. The index is not reset, so later Shows for this type go straight here until Load
        // runs again.
        if (channel_idx >= cfg.channel_detail.Count)
        {
            if (failCB != null)
            {
                failCB();
            }
            return;
        }
        ChannelDetailConfig cdc = cfg.channel_detail[channel_idx];

        // If the channel name at the index is none of these three, neither callback runs and the
        // index stays.
        if (cdc.channel_name == "csj")
        {
            ShowCSJ(adType, successCB, () =>
            {
                Debug.Log("ShowCSJ ADMgr Show next channel ...");
                // The pre-increment changes the captured local, then stores it, so the recursive
                // Show reads the next index back through getChannelIdx.
                this.setChannelIdx(adType, ++channel_idx);
                this.Show(adType, successCB, failCB);
            });
        }
        else if (cdc.channel_name == "gdt")
        {
            ShowGDT(adType, successCB, () =>
            {
                Debug.Log("ShowGDT error, ADMgr Show next channel ...");
                this.setChannelIdx(adType, ++channel_idx);
                this.Show(adType, successCB, failCB);

            });
        }
        else if (cdc.channel_name == "qk")
        {
            ShowQK(adType, successCB, () =>
            {
                Debug.Log("ShowGDT error, ADMgr Show next channel ...");
                this.setChannelIdx(adType, ++channel_idx);
                this.Show(adType, successCB, failCB);

            });
        }
    }
}
