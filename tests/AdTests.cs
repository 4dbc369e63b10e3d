/*
 * Drives the ad flow through Play's scripted commands and checks it by counting log lines, the
 * panel list from Play.Show, DataMgr's daily counters and the server's report tallies. Each test
 * starts a fresh player, issues commands, then compares counts. The reward-video test chains its
 * steps: the first channel's ad is used up in one step, so the next step sees the fallback, and an
 * expose count of 5 then leaves no channel at all. Every test ends by asserting that no script
 * exceptions were counted.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class AdTests
{
    /// <summary>
    /// Sums the server's report counters whose keys begin with prefix. Keys such as gdt_rv_3a/2
    /// also begin with gdt_rv_3, which is why the show check subtracts the a/2 and b/2 tallies to
    /// isolate plain shows.
    /// </summary>
    static int Reports(string prefix) => Play.Server.reports.Where(r => r.Key.StartsWith(prefix)).Sum(r => r.Value);

    [Fact]
    public void RewardVideoFallsBackThroughTheChannelsAndReports()
    {
        Play.Start();
        // Baseline taken before any command, since Play.Server and its tallies are static and
        // carry over from earlier tests.
        int gdtShows = Reports("gdt_rv_3"), gdtClicks;
        Play.Cmd("wait 3", "UIMgr PushPanel GetHpPanel");
        Assert.Equal(1, Play.Logged("activity loadTTRewardVideoAd tt_rv_3"));
        Assert.Equal(1, Play.Logged("activity loadGDTRewardVideoAd gdt_rv_3"));
        // The server hp is emptied before the restore, so the 5 that follows comes from the
        // restore and not from the starting value.
        Play.User.hp = 0;

        Play.Cmd("GetHpPanel RestoreHP");
        Assert.Equal(1, Play.Logged("action---->2"));
        Assert.Equal(5, DataMgr.Instance.userinfo.hp);
        Assert.Contains("panels: \n", Play.Show());

        // Within the load cooldown the panel's load is skipped: the first channel's ad is used up.
        Play.Cmd("UIMgr PushPanel GetEnergyPanel", "GetEnergyPanel RestoreHP");
        Assert.Equal(1, Play.Logged("ShowCSJ ADMgr Show next channel"));
        Assert.Equal(1, Play.Logged("action---->3"));
        Assert.Contains("panels: \n", Play.Show());
        Assert.Equal(gdtShows + 1, Reports("gdt_rv_3") - Reports("gdt_rv_3a/2") - Reports("gdt_rv_3b/2"));
        gdtClicks = Reports("gdt_rv_3a/2") + Reports("gdt_rv_3b/2");
        Play.Cmd("GDTAdMgr onADClick");
        Assert.Equal(gdtClicks + 1, Reports("gdt_rv_3a/2") + Reports("gdt_rv_3b/2"));

        // Every channel spent: no reward, the fail callback loads the video again, the panel stays.
        DataMgr.Instance.SetQkAdExposeCount(5);
        Play.Cmd("UIMgr PushPanel GetEnergyPanel");
        // Counted before the restore, so the assertion measures only the reload that the fail
        // callback triggers.
        int loads = Play.Logged("ADMgr Load 3--->2");
        Play.Cmd("GetEnergyPanel RestoreHP");
        Assert.Equal(1, Play.Logged("action---->3"));
        Assert.Equal(loads + 1, Play.Logged("ADMgr Load 3--->2"));
        Assert.Contains("panels: GetEnergyPanel(Clone)\n", Play.Show());
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void CymelinAdPanelReportsAndRewardsWithinItsLimits()
    {
        Play.Start();
        DataMgr data = DataMgr.Instance;
        int exposes = Play.Server.exposes, clicks = Play.Server.clicks;
        Play.Cmd("wait 3", "UIMgr PushPanel GetHpPanel", "TTADMgr ShowTTRewardAd", "GDTAdMgr showRewardVideoAD", "GetHpPanel RestoreHP");
        Assert.Contains("panels: CymelinAd(Clone), GetHpPanel(Clone)\n", Play.Show());
        Assert.Equal("TopCanvas", Play.Obj("CymelinAd").transform.parent.gameObject.name);
        Assert.Equal(exposes + 1, Play.Server.exposes);
        // One expose from the panel shown above takes the daily counter from 0 to 1.
        Assert.Equal(1, data.GetQkAdExposeCount());

        Play.Cmd("CymelinAd OnClickAd");
        Assert.Equal(clicks + 1, Play.Server.clicks);
        Assert.Equal(1, data.GetQkAdClickCount());
        Play.Cmd("CymelinAd ClosePanel");
        Assert.Equal(1, Play.Logged("action---->2"));
        Assert.Contains("panels: \n", Play.Show());

        // Three separate refusals are set up, each meant to call the fail callback once: a click
        // count of 3, an expose count of 5, and no ad info after the qk_none fetch.
        int fails = 0;
        data.SetQkAdClickCount(3);
        QKADMgr.Instance.ShowRewardVideoAD(null, () => fails++);
        data.SetQkAdClickCount(0);
        data.SetQkAdExposeCount(5);
        QKADMgr.Instance.ShowRewardVideoAD(null, () => fails++);
        data.SetQkAdExposeCount(0);
        Play.Cmd("NetWorkMgr GetCymelinAd qk_none");
        Assert.Null(data.cymelinAdInfo);
        QKADMgr.Instance.ShowRewardVideoAD(null, () => fails++);
        Assert.Equal(3, fails);
        // Only the push from the first scenario reached the panel stack, so none of the refused
        // calls opened the panel.
        Assert.Equal(1, Play.Logged("UIMgr PushPanel CymelinAd"));
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void FullScreenSuccessRunsOnce()
    {
        Play.Start();
        int done = 0;
        ADMgr.Instance.Load(DataMgr.Instance.GetAdIdByAdIndex(Constants.AD_INDEX_WIN, Constants.AD_TYPE_FULLSCREEN));
        ADMgr.Instance.Show(Constants.AD_TYPE_FULLSCREEN, () => done++);
        Engine.Settle();
        // The skip callback after Settle must not run the success callback a second time, so done
        // stays 1.
        Play.Cmd("TTADMgr TT_FSV_onSkippedVideo");
        Assert.Equal(1, done);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void LongPauseAsksForTheSplashAdOnce()
    {
        Play.Start();
        Play.Cmd("DataMgr OnApplicationPause true", "DataMgr OnApplicationPause false");
        Assert.Equal(0, Play.Logged("activity loadTTSplashAd"));
        // Backdating the stored pause time by 120 seconds makes the next resume count as a long
        // pause. The first pause and resume pair only records a fresh time, so no splash ad is
        // requested.
        PlayerPrefs.SetInt("pause_time", (int)Utils.ConvertDateTimeToLong(DateTime.Now) - 120);
        // Two resumes after the backdated time still give a single splash request, so the second
        // resume must not ask again.
        Play.Cmd("DataMgr OnApplicationPause false", "DataMgr OnApplicationPause false");
        Assert.Equal(1, Play.Logged("activity loadTTSplashAd"));
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
