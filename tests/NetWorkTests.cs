/*
 * Tests NetWorkMgr requests against the server that Play starts, checking what each response
 * writes into DataMgr. Each test begins with Play.Start, issues commands through Play.Cmd, and
 * edits the server's user records directly to set up the next reply. Play.NextSecond sits between
 * repeats of the same call, because otherwise the repeat would be dropped.
 */
using UnityEngine;
using Xunit;

public class NetWorkTests
{
    class Observer : EventObserver
    {
        public int calls;

        public void HandleEvent(EventData resp) => calls++;
    }

    [Fact]
    public void LoginBindAndResumeFillTheUser()
    {
        // A new unique openid makes login create a new user, which starts at level 1 with a full
        // hp of 5.
        Play.Start("login-" + System.Guid.NewGuid());
        DataMgr dm = DataMgr.Instance;
        Assert.Equal(1, dm.userinfo.level);
        Assert.Equal(5, dm.userinfo.hp);
        var seen = new Observer();
        EventManager.Register(seen, EventID.EVENT_CHANG_USER_INFO);
        string newId = "bound-" + System.Guid.NewGuid();

        // Binding to a new id must switch the stored openid, register that id on the server and
        // fire exactly one user-info event.
        Play.Cmd("NetWorkMgr BindWeChat " + newId + " Bound");
        Assert.Equal(newId, dm.userinfo.openid);
        Assert.True(Play.Server.users.ContainsKey(newId));
        Assert.Equal(1, seen.calls);
        EventManager.Remove(seen);

        // The server coin changes to 0.5 before Resume. Resume takes the new value without
        // recording a gain, so diffCoin stays 0.
        Play.User.coin = 0.5;
        Play.Cmd("NetWorkMgr Resume");
        Assert.Equal(0, dm.diffCoin);
        Assert.Equal(0.5, dm.userinfo.coin);
        Play.Cmd("NetWorkMgr userDetail");
        Assert.Equal(0, dm.diffCoin);
        Play.User.coin = 0.75;
        // The wait lets the second userDetail through, and 0.75 minus 0.5 gives the 0.25 gain.
        Play.NextSecond();
        Play.Cmd("NetWorkMgr userDetail");
        Assert.Equal(0.25, dm.diffCoin, 6);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void ConfigCallsFillDataMgr()
    {
        Play.Start();
        DataMgr dm = DataMgr.Instance;
        Assert.Equal(3, dm.cymelinLimitInfo.click_limit);
        Assert.Equal(5, dm.cymelinLimitInfo.expo_limit);

        // Each command fills one DataMgr field, and the asserts below check the texts only by
        // their opening characters.
        Play.Cmd("NetWorkMgr getConfigData 10", "NetWorkMgr TextHelp 3", "NetWorkMgr getConfigData 9", "NetWorkMgr TextDesc invite_desc",
            "NetWorkMgr gettxdw", "NetWorkMgr CheckVersion 10", "NetWorkMgr getHornList", "NetWorkMgr gettx 1");
        Assert.Equal("0", dm.TxSign);
        Assert.StartsWith("帮助", dm.textconfig.help);
        Assert.StartsWith("我在", dm.shareText);
        Assert.StartsWith("邀请", dm.textconfig.invite_desc);
        Assert.Equal(new[] { 1, 5, 10, 20 }, dm.txConfig);
        Assert.NotNull(dm.updateInfo);
        Assert.NotNull(dm.hornConfig.hornLists);

        // Lowering the released version to 9 turns TxSign from 0 to 1 on the next gettx. The value
        // is put back afterwards because the server is shared by every test.
        Play.Server.releasedVersion = 9;
        Play.NextSecond();
        Play.Cmd("NetWorkMgr gettx 1");
        Assert.Equal("1", dm.TxSign);
        Play.Server.releasedVersion = 10;
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void WithdrawalLowersTheBalanceAndIsListed()
    {
        Play.Start();
        Play.User.coin = 2;
        Play.Cmd("NetWorkMgr sendtx 1.5", "NetWorkMgr getOrderDetails");
        Assert.Equal(0.5, DataMgr.Instance.userinfo.coin, 6);
        Assert.Single(DataMgr.Instance.orderDetails);
        Assert.Equal(1.5, DataMgr.Instance.orderDetails[0].amount);

        // A withdrawal larger than the 0.5 balance leaves the coin unchanged and shows a toast
        // instead.
        Play.Cmd("NetWorkMgr sendtx 1");
        Assert.Equal(0.5, DataMgr.Instance.userinfo.coin, 6);
        Assert.Contains("txt: 余额不足", Play.Show());
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void PropsAreReceivedAndConsumed()
    {
        Play.Start();
        Play.Cmd("NetWorkMgr ReceiveProp " + (int)ItemDefine.BOMB);
        Assert.Equal(1, DataMgr.Instance.GetPropCountWithType(BoostType.Bomb));
        Play.Cmd("NetWorkMgr ConsumeProp " + (int)ItemDefine.BOMB);
        Assert.Equal(0, DataMgr.Instance.GetPropCountWithType(BoostType.Bomb));
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void RequestGuardAndNetworkErrors()
    {
        Play.Start();
        // The first call shows the loading panel and stays pending. An identical second call is
        // refused and logged, while the call with a different id goes through.
        NetWorkMgr.Instance.getConfigData(null, 9);
        Assert.True(UIMgr.Instance.netloadingPanel.activeSelf);
        NetWorkMgr.Instance.getConfigData(null, 9);
        Assert.Equal(1, Play.Logged("重复的网络请求  /configure/find"));
        NetWorkMgr.Instance.getConfigData(null, 10);
        // Once pending work has settled, the loading panel is hidden and both replies have been
        // applied.
        Engine.Settle();
        Assert.False(UIMgr.Instance.netloadingPanel.activeSelf);
        Assert.Equal("0", DataMgr.Instance.TxSign);
        Assert.NotNull(DataMgr.Instance.shareText);

        // A path the server does not know must end with an error toast and the loading panel
        // hidden.
        NetWorkMgr.Instance.SendPost("/no/such/api");
        Engine.Settle();
        Assert.Contains("txt: 网络错误", Play.Show());
        Assert.False(UIMgr.Instance.netloadingPanel.activeSelf);
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
