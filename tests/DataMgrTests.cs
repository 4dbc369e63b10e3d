/*
 * Unit tests for DataMgr and Utils that build a DataMgr directly instead of going through Play's
 * scene start. NewDataMgr resets the engine, adds the component to a new GameObject and runs one
 * frame, so its startup code has run before the test touches it. The assembly attribute turns off
 * xUnit's parallel runs, because tests here and in the other files share static singletons,
 * PlayerPrefs and the server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class DataMgrTests
{
    /// <summary>
    /// Counts HandleEvent calls so a test can check which registered observers were notified.
    /// </summary>
    class Observer : EventObserver
    {
        public int calls;

        public void HandleEvent(EventData resp) => calls++;
    }

    static DataMgr NewDataMgr()
    {
        Engine.Reset();
        DataMgr dm = new GameObject("DataMgr").AddComponent<DataMgr>();
        Engine.Frame();
        return dm;
    }

    /// <summary>
    /// Builds one ad config with a single csj channel, whose ad id shows which entry was picked.
    /// </summary>
    static AdConfig Ad(int index, int type, int ratio, string id) =>
        new AdConfig { ad_index = index, ad_type = type, ratio = ratio, channel_detail = new List<ChannelDetailConfig> { new ChannelDetailConfig { channel_name = "csj", channel_ad_id = id } } };

    [Fact]
    public void GetAdIdByAdIndexMatchesPlaceAndTypeAndWeighsRatios()
    {
        DataMgr dm = NewDataMgr();
        dm.adConfigs = new List<AdConfig> { Ad(3, 2, 3, "a"), Ad(3, 2, 1, "b"), Ad(4, 3, 1, "c"), Ad(5, 2, 0, "z1"), Ad(5, 2, 0, "z2") };

        Assert.Null(dm.GetAdIdByAdIndex(4, 2));
        Assert.Equal("c", dm.GetAdIdByAdIndex(4, 3).channel_detail[0].channel_ad_id);
        // Ratios 3 and 1 for place 3, type 2 should pick "a" about three quarters of the time.
        // 4000 draws give about 3000, and the range 2800 to 3200 allows for chance.
        int first = Enumerable.Range(0, 4000).Count(i => dm.GetAdIdByAdIndex(3, 2).channel_detail[0].channel_ad_id == "a");
        Assert.InRange(first, 2800, 3200);
        // With both ratios at zero, the first matching entry is the one returned.
        Assert.Equal("z1", dm.GetAdIdByAdIndex(5, 2).channel_detail[0].channel_ad_id);
    }

    [Fact]
    public void GetPropCountWithTypeReadsTheMappedProp()
    {
        DataMgr dm = NewDataMgr();
        dm.userinfo.prop = new List<PropConfig> { new PropConfig { item_id = (int)ItemDefine.BOMB, value = 4 } };

        Assert.Equal(4, dm.GetPropCountWithType(BoostType.Bomb));
        Assert.Equal(0, dm.GetPropCountWithType(BoostType.Leaf));
        // A boost type with no mapping yields 0 rather than throwing.
        Assert.Equal(0, dm.GetPropCountWithType((BoostType)99));
    }

    [Fact]
    public void SetUserInfoSetsTheGainAndTellsObservers()
    {
        DataMgr dm = NewDataMgr();
        var seen = new Observer();
        var gone = new Observer();
        EventManager.Register(seen, EventID.EVENT_CHANG_USER_INFO);
        EventManager.Register(gone, EventID.EVENT_CHANG_USER_INFO);
        EventManager.Remove(gone);

        dm.setUserInfo(new UserInfoConfig { coin = 1.5 });
        dm.setUserInfo(new UserInfoConfig { coin = 2.25 });
        // diffCoin is the gain between the last two calls: 2.25 minus 1.5 is 0.75. The call
        // passing true leaves diffCoin unchanged while still storing coin 3.
        Assert.Equal(0.75, dm.diffCoin, 6);
        dm.setUserInfo(new UserInfoConfig { coin = 3 }, true);
        Assert.Equal(0.75, dm.diffCoin, 6);
        Assert.Equal(3, dm.userinfo.coin);
        // All three calls notify the observer, and the one removed before them receives nothing.
        Assert.Equal(3, seen.calls);
        Assert.Equal(0, gone.calls);
        EventManager.Remove(seen);
    }

    [Fact]
    public void DailyQkCountersIgnoreNegativeValues()
    {
        DataMgr dm = NewDataMgr();
        PlayerPrefs.DeleteAll();
        dm.SetQkAdExposeCount(2);
        dm.SetQkAdClickCount(1);
        // Negative sets leave the stored values untouched instead of clamping them to zero.
        dm.SetQkAdExposeCount(-1);
        dm.SetQkAdClickCount(-5);

        Assert.Equal(2, dm.GetQkAdExposeCount());
        Assert.Equal(1, dm.GetQkAdClickCount());
    }

    [Fact]
    public void TimeStampsConvertBothWays()
    {
        var t = new DateTime(2026, 12, 13, 10, 20, 30);
        long stamp = Utils.ConvertDateTimeToLong(t);

        Assert.Equal(t, Utils.ConvertLongToDateTime(stamp));
        // Round-trips an offset stamp as well, checking that the conversion keeps whole seconds.
        Assert.Equal(stamp + 5, Utils.ConvertDateTimeToLong(Utils.ConvertLongToDateTime(stamp + 5)));
    }
}
