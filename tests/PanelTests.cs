/*
 * Tests UIMgr's panel stack and the panels it shows, driving them through Play commands and
 * reading them back from Play.Show's text dump and Engine.objects. Each test starts a new player,
 * often waits three seconds for the startup panel to close, then pushes panels, sends button
 * commands and checks the stack, logs, player data and widget state. Several tests change
 * server-side user fields through Play.User and call userDetail so the client picks them up, with
 * Play.NextSecond between repeated requests. Script fetches a component from the first object with
 * the given name or its Clone name.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class PanelTests
{
    static T Script<T>(string name) => Play.Obj(name).GetComponent<T>();

    [Fact]
    public void PanelStackPausesResumesAndClosesWithTheHideSound()
    {
        Play.Start();
        // Pushing Preview twice leaves a single Preview on the stack, and CymelinAd beneath it
        // stays active.
        Play.Cmd("wait 3", "UIMgr PushPanel CymelinAd", "UIMgr PushPanel Preview", "UIMgr PushPanel Preview");
        Assert.Contains("panels: Preview(Clone), CymelinAd(Clone)\n", Play.Show());
        Assert.True(Play.Obj("CymelinAd").activeSelf);
        // Only one of the two active panels is counted, and hiding Preview takes the count to 0.
        Assert.Equal(1, UIMgr.Instance.PopupCount());
        Play.Obj("Preview").SetActive(false);
        Assert.Equal(0, UIMgr.Instance.PopupCount());
        Play.Obj("Preview").SetActive(true);

        // Pushing a panel over another pauses the lower one by hiding it, and closing the top
        // panel resumes it.
        Play.Cmd("UIMgr PushPanel GetEnergyPanel", "UIMgr PushPanel PurchasedPanel");
        Assert.False(Play.Obj("GetEnergyPanel").activeSelf);
        Play.Cmd("PurchasedPanel OnClose");
        Assert.True(Play.Obj("GetEnergyPanel").activeSelf);
        Play.Cmd("GetEnergyPanel ClosePanel", "Preview OnClickClose", "UIMgr PushPanel OrderDetail", "OrderDetail OnClose");
        // The four closes are PurchasedPanel, GetEnergyPanel, Preview and OrderDetail, and each
        // one plays the hide sound once.
        Assert.Equal(4, Play.Logged("PlayOneShot PanelHide"));
        Assert.Contains("panels: CymelinAd(Clone)\n", Play.Show());

        Play.Cmd("BubbleEndExplosion PaopaoStartAnimatorEvent", "BubbleEndExplosion PaopaoEndAnimatorEvent");
        Assert.Equal(1, Play.Logged("PlayOneShot paopaoStart"));
        Assert.Equal(1, Play.Logged("PlayOneShot paopaoEnd"));

        // A bare BasePanel named RedPocketPanel stays hidden after a pause and a resume, unlike
        // the stacked panels.
        var red = new GameObject("RedPocketPanel").AddComponent<BasePanel>();
        red.OnPause();
        red.OnResume();
        Assert.False(red.gameObject.activeSelf);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void EnergyPanelsCountDownAndRefill()
    {
        Play.Start();
        Play.User.hp = 0;
        // With the reset 75 seconds ago and a 1200-second window, 1125 seconds remain, which is
        // 18:45. The pattern allows one second of drift.
        Play.User.reset_hp_time = GameServer.Now - 75;
        Play.Cmd("wait 3", "NetWorkMgr userDetail", "UIMgr PushPanel GetHpPanel", "wait 0.1");
        Assert.Matches("time: <b>18:4[45]</b>", Play.Show());

        // Setting both the client and server reset time 1200 seconds back ends the countdown, so
        // the panel pops and a refresh brings hp back to 5.
        DataMgr.Instance.userinfo.reset_hp_time = Play.User.reset_hp_time = GameServer.Now - 1200;
        Play.NextSecond();
        Play.Cmd("wait 0.5");
        Assert.Contains("panels: \n", Play.Show());
        Assert.Equal(5, DataMgr.Instance.userinfo.hp);
        // Two detail requests: the one issued above and the refresh made when the countdown ended.
        Assert.Equal(2, Play.Logged("apiName---->game.adnetwork.example/V25/user/detail"));

        // The cached panel, shown again after a second window has passed, pops and refreshes again.
        Play.User.hp = DataMgr.Instance.userinfo.hp = 0;
        Play.NextSecond();
        // The third detail request comes from the reshown panel's own refresh.
        Play.Cmd("UIMgr PushPanel GetHpPanel", "wait 0.5");
        Assert.Contains("panels: \n", Play.Show());
        Assert.Equal(3, Play.Logged("apiName---->game.adnetwork.example/V25/user/detail"));

        Play.Cmd("UIMgr PushPanel GetEnergyPanel");
        Assert.Contains("txtEnergy: 5", Play.Show());
        Play.Cmd("GetEnergyPanel ClosePanel");
        Assert.Contains("panels: \n", Play.Show());
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void NoviceRedEnvelopeIsCreditedOnceThenLeadsToTheTutorial()
    {
        Play.Start();
        Play.Cmd("wait 3", "UIMgr PushPanel NoviceRedpocket", "NoviceRedpocket OpenRedpocket");
        Assert.Equal(1, Play.Logged("ADMgr Load 1--->3"));
        string shown = Play.Show();
        Assert.Contains("panels: Congratulation(Clone)\n", shown);
        Assert.Contains("cashVal: 0.30\n", shown);
        Assert.Contains("leftCashVal: 当前余额：0.30元", shown);

        // Closing Congratulation plays the coin animation, which hides after 1.5 seconds and then
        // leads on to GuidePanel2.
        Play.Cmd("Congratulation ClosePanel");
        Assert.True(UIMgr.Instance.collectCoin.activeSelf);
        Play.Cmd("wait 1.5");
        Assert.False(UIMgr.Instance.collectCoin.activeSelf);
        Assert.Contains("panels: GuidePanel2(Clone)\n", Play.Show());

        // A second open after the guard window is refused with a toast. The panel stays open and
        // the coin stays at 0.3.
        Play.NextSecond();
        Play.Cmd("UIMgr PushPanel NoviceRedpocket", "NoviceRedpocket OpenRedpocket");
        Assert.Contains("txt: 新手红包已领取", Play.Show());
        Assert.Contains("panels: NoviceRedpocket(Clone), GuidePanel2(Clone)\n", Play.Show());
        Assert.Equal(0.3, DataMgr.Instance.userinfo.coin, 6);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void CongratulationWithoutCallbackRestartsOrOpensTheShop()
    {
        Play.Start();
        // With no callback set, the shop button opens MoneyShop and plays the open sound once.
        Play.Cmd("wait 3", "UIMgr PushPanel Congratulation", "Congratulation ShowMoneyShoop");
        Assert.Contains("panels: MoneyShop(Clone)\n", Play.Show());
        Assert.Equal(1, Play.Logged("id---->7"));
        Assert.Equal(1, Play.Logged("PlayOneShot PanelOpen"));

        // Closing it with no callback runs the coin animation, then the start explosion panel,
        // then a reload of the game scene. That reload is the second load, counting the one made
        // at start.
        Play.Cmd("UIMgr PopPanel", "UIMgr PushPanel Congratulation", "Congratulation ClosePanel");
        Assert.Contains("panels: \n", Play.Show());
        Assert.True(UIMgr.Instance.collectCoin.activeSelf);
        Play.Cmd("wait 1.5");
        Assert.Contains("panels: BubbleStratExplosion(Clone)\n", Play.Show());
        Play.Cmd("wait 2");
        Assert.Equal(2, Play.Logged("LoadScene RaccoonRescue/Scenes/game"));
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void DroppedRedEnvelopeShowsOnlyWhenAllowedAndIsReceivedAfterAVideo()
    {
        Play.Start();
        Play.Cmd("wait 3");
        GameObject drop = DropRedPocket.Instance.gameObject;
        Assert.False(drop.activeSelf);
        // Each guard hides the drop by itself: a win in progress, a TxSign of 1, or a limit count
        // of 30. Only at 29 does it show.
        GameEvent.Instance.winStarted = true;
        Play.Cmd("DropRedPocket Show");
        Assert.False(drop.activeSelf);
        GameEvent.Instance.winStarted = false;
        DataMgr.Instance.TxSign = "1";
        Play.Cmd("DropRedPocket Show");
        Assert.False(drop.activeSelf);
        DataMgr.Instance.TxSign = "0";
        DataMgr.Instance.userinfo.achievement_red_pocket_limit = 30;
        Play.Cmd("DropRedPocket Show");
        Assert.False(drop.activeSelf);
        DataMgr.Instance.userinfo.achievement_red_pocket_limit = 29;
        Play.Cmd("DropRedPocket Show");
        Assert.True(drop.activeSelf);
        Assert.Equal(1.2f, drop.transform.localScale.y);

        Play.Cmd("DropRedPocket OpenRedPocket");
        // The drop value is stored in ten-thousandths: for example 3000 shows as 0.30 and is
        // credited as 0.3.
        int coin = DataMgr.Instance.dropRedPocketCoin;
        Assert.False(drop.activeSelf);
        Assert.Contains("cashVal: " + (coin / 10000f).ToString("f2") + "\n", Play.Show());
        CongratulationDrop panel = Script<CongratulationDrop>("CongratulationDrop");
        // The close button appears only after three seconds: it is hidden at 2.9 and visible at
        // 3.0.
        Play.Cmd("wait 2.9");
        Assert.False(panel.btnClose.activeSelf);
        Play.Cmd("wait 0.1");
        Assert.True(panel.btnClose.activeSelf);

        Play.Cmd("CongratulationDrop Receive");
        Assert.Equal(coin / 10000.0, DataMgr.Instance.userinfo.coin, 6);
        Assert.Contains("txt: 领取成功", Play.Show());
        Assert.Contains("panels: \n", Play.Show());
        Assert.True(UIMgr.Instance.collectCoin.activeSelf);
        // Once received, the drop does not show again.
        Play.Cmd("DropRedPocket Show");
        Assert.False(drop.activeSelf);

        // Closing without receiving clears both the pending drop amount and the chest amount.
        Play.Cmd("DropRedPocket OpenRedPocket", "CongratulationDrop ClosePanel");
        Assert.Equal(0, DataMgr.Instance.dropRedPocketCoin);
        Assert.Equal(0, DataMgr.Instance.timeRedPocketCoin);
        Assert.Contains("panels: \n", Play.Show());
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void TimedChestCountsDownIsUsedUpAndHidesWithTxSign()
    {
        Play.Start();
        Play.Cmd("wait 3");
        Assert.Contains("label: 领取", Play.Show());
        Play.Cmd("MyTopPanel OpenBox");
        int coin = DataMgr.Instance.timeRedPocketCoin;
        Assert.Contains("panels: CongratulationDrop(Clone)\n", Play.Show());
        Assert.Contains("cashVal: " + (coin / 10000f).ToString("f2") + "\n", Play.Show());
        // Opening the chest starts a three-minute countdown, and the pattern allows for a few
        // seconds passing before the dump.
        Assert.Matches("box_TimeVal: 0(3:00|2:5[0-9])", Play.Show());

        Play.Cmd("CongratulationDrop Receive");
        // Receiving raises the server's chest counter to 1 and credits coin divided by 10000.
        Assert.Equal(1, Play.User.time_red_pocket_limit);
        Assert.Equal(coin / 10000.0, DataMgr.Instance.userinfo.coin, 6);
        Play.Cmd("MyTopPanel OpenBox");
        Assert.Contains("txt: 宝箱还未打开", Play.Show());

        // A counter of 30 marks the chest as used up once userDetail refreshes.
        Play.User.time_red_pocket_limit = 30;
        Play.Cmd("NetWorkMgr userDetail");
        Assert.Contains("label: 已领完", Play.Show());

        // The shared config with id 10 is changed inside try/finally, so later tests still see 0.
        var txSign = Play.Server.configs.First(c => (int)c["id"] == 10);
        try
        {
            txSign["conf_value"] = "1";
            Play.User.coin = 0.4527;
            Play.Cmd("NetWorkMgr getConfigData 10", "NetWorkMgr userDetail");
        }
        finally
        {
            txSign["conf_value"] = "0";
        }
        string shown = Play.Show();
        // With TxSign at 1 the balance shows in hundredths without a unit, so 0.4527 becomes
        // 45.27, and the chest label and withdraw button are hidden.
        Assert.Contains("cashVal: <b>45.27</b>", shown);
        Assert.DoesNotContain("label:", shown);
        Assert.False(Script<MyTopPanel>("MyTopPanel").btn_tx.activeSelf);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void OrderListShowsEachWithdrawal()
    {
        Play.Start();
        Play.User.coin = 10;
        int first = Play.Server.orders.Count;
        Play.Cmd("wait 3", "NetWorkMgr sendtx 1", "NetWorkMgr sendtx 2", "NetWorkMgr sendtx 0.5");
        // The second and third new orders get statuses 11 and 12, and only the second gets a
        // payment time. The list then shows one order of each of three statuses and a single
        // payment line.
        Play.Server.orders[first + 1].status = 11;
        Play.Server.orders[first + 1].payment_time = GameServer.Now;
        Play.Server.orders[first + 2].status = 12;
        Play.Cmd("NetWorkMgr getOrderDetails", "UIMgr PushPanel OrderDetail");
        string shown = Play.Show();
        Assert.Contains("name: <b>救救红包微信提现</b>", shown);
        Assert.Contains("sendTime: 申请时间:" + DateTime.Now.ToString("yyyy-MM-dd"), shown);
        Assert.Contains("cashVal: 2.00元", shown);
        Assert.Contains("status: <b>申请中</b>", shown);
        Assert.Contains("status: <b><color=green>提现成功</color></b>", shown);
        Assert.Contains("status: <b><color=red>提现失败</color></b>", shown);
        Assert.Single(shown.Split('\n'), l => l.StartsWith("paymentTime: 到账时间:"));
        RectTransform content = Script<OrderDetail>("OrderDetail").contentTransform;
        // Three orders give a content height of 1850.
        Assert.Equal(1850, content.sizeDelta.y);

        Play.Cmd("NetWorkMgr sendtx 0.1", "NetWorkMgr sendtx 0.2", "NetWorkMgr sendtx 0.3", "NetWorkMgr sendtx 0.4", "NetWorkMgr sendtx 0.6",
            "NetWorkMgr getOrderDetails", "OrderDetail OnClose", "UIMgr PushPanel OrderDetail");
        // After five more orders and a reopen, eight orders give 2000.
        Assert.Equal(2000, content.sizeDelta.y);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void BoostNoticeShowsOnlyItsIcon()
    {
        Play.Start();
        Play.Cmd("wait 3", "DataMgr boostType Bomb", "UIMgr PushPanel PurchasedPanel");
        Assert.Contains("txtDescribe: 获得两个超级炸弹", Play.Show());
        PurchasedPanel p = Script<PurchasedPanel>("PurchasedPanel");
        var icons = new[] { p.imgtool1, p.imgtool2, p.imgtool3, p.imgtool4, p.imgtool5, p.imgtool6 };
        // Bomb maps to the fourth icon, and every other icon stays hidden.
        Assert.Equal(new[] { false, false, false, true, false, false }, icons.Select(i => i.gameObject.activeSelf));
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void TopBarShowsThePlayerAndOpensTheHomepage()
    {
        Play.Start();
        MyTopPanel bar = Script<MyTopPanel>("MyTopPanel");
        Assert.Equal(64, bar.avatar.sprite.texture.width);
        Play.User.hp = 3;
        Play.Cmd("wait 3", "NetWorkMgr userDetail");
        Assert.Contains("energyVal: <b>3/5</b>", Play.Show());
        // 3 of 5 hp gives a fill of 0.6.
        Assert.Equal(0.6f, bar.energyBar.fillAmount, 3);

        Play.Cmd("MyTopPanel ShowHomepage");
        Assert.Contains("panels: Homepage(Clone)\n", Play.Show());
        Play.Cmd("UIMgr PopPanel", "MyTopPanel ShowMoney");
        Assert.Contains("panels: Homepage(Clone)\n", Play.Show());
        // ShowHomepage and ShowMoney each play the open sound, and ShowMoney also lands on
        // Homepage.
        Assert.Equal(2, Play.Logged("PlayOneShot PanelOpen"));
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void TutorialHoleFollowsTheStepsAndTapsInsideAdvance()
    {
        Play.Start();
        Play.Cmd("wait 3", "UIMgr PushPanel GuidePanel2", "wait 0.1");
        Assert.Equal(360, Play.Obj("Arrows").transform.position.y);
        MutiRect hole = Script<GuideMask>("GuidePanel2").m_mutiRect;
        // Checks the single hole's radius and its centre as screen fractions: at 1080 by 1920, an
        // x of 540 is 0.5.
        void Hole(float x, float y, float radius)
        {
            Assert.Equal(radius, hole.radii.Single());
            Assert.Equal(x / Screen.width, hole.centers[0].x, 3);
            Assert.Equal(y / Screen.height, hole.centers[0].y, 3);
        }
        Hole(540, 700, 0.03f);
        Assert.Contains("tip: Lv1 第1步", Play.Show());
        // A tap outside the hole changes nothing. A double tap inside moves the hole only after a
        // delay, sometime between 0.1 and 0.25 seconds.
        Play.Cmd("tap 100 100", "wait 0.3");
        Hole(540, 700, 0.03f);
        Play.Cmd("tap 540 700", "tap 540 700", "wait 0.1");
        Hole(540, 700, 0.03f);
        Play.Cmd("wait 0.15");
        Hole(540, 1500, 0.085f);
        Assert.Contains("tip: Lv1 第2步", Play.Show());

        // With nextStep false, a tap inside leaves the hole where it is.
        Script<GuideStep>("Lv1Step1").nextStep = false;
        Play.Cmd("tap 540 1500", "wait 0.3");
        Hole(540, 1500, 0.085f);
        Script<GuideStep>("Lv1Step1").nextStep = true;
        Play.Cmd("tap 540 1500", "wait 0.3");
        Hole(540, 360, 0.07f);
        Play.Cmd("tap 540 360", "wait 0.3");
        // The last tap closes the panel, clears the touch flag and logs one draw.
        Assert.Contains("panels: \n", Play.Show());
        Assert.False(DataMgr.Instance.touchGuideMaskArea);
        Assert.Equal(1, Play.Logged("DrawLine GuideDraw"));

        string second = Guid.NewGuid().ToString("N");
        // A second user at level 2 gets a different arrow height and hole for the same panel.
        Play.Server.users[second] = new GameServer.User { openid = second, level = 2 };
        Play.Start(second);
        Play.Cmd("wait 3", "UIMgr PushPanel GuidePanel2", "wait 0.1");
        Assert.Equal(300, Play.Obj("Arrows").transform.position.y);
        hole = Script<GuideMask>("GuidePanel2").m_mutiRect;
        Hole(540, 960, 0.04f);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void ToastsGoBackToAPoolOfFive()
    {
        Play.Start();
        // Seven toasts make seven objects. After they expire only five stay in the pool, and a new
        // toast reuses one, so the count stays 5.
        for (int i = 0; i < 7; i++) Play.Cmd("LTToastManager ShowToast t" + i);
        Assert.Equal(7, Engine.objects.Count(o => o.name == "Toast(Clone)"));
        Assert.Contains("txt: t6", Play.Show());
        Play.Cmd("wait 2.1");
        Assert.Equal(5, Engine.objects.Count(o => o.name == "Toast(Clone)"));
        Assert.DoesNotContain("txt:", Play.Show());
        Play.Cmd("LTToastManager ShowToast again");
        Assert.Equal(5, Engine.objects.Count(o => o.name == "Toast(Clone)"));
        Assert.Contains("txt: again", Play.Show());
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void AdjustRatioTakesTheSmallerScale()
    {
        (Screen.width, Screen.height) = (720, 1600);
        // The screen size is restored in finally, because other tests measure positions against
        // 1080 by 1920.
        try
        {
            Assert.Equal(0.5f, Utils.AdjustRatio());
        }
        finally
        {
            (Screen.width, Screen.height) = (1080, 1920);
        }
    }
}
