// Stand-in for the game's server (game.adnetwork.example/V25/...) and the ad server
// (ad.adnetwork.example). The game reaches it as its HTTP proxy, so it answers by the request's
// host; any other host gets a blank placeholder PNG (missing art, such as a head image).
// Everything is kept in memory. Run: dotnet run --project stubs/GameServer -- PORT
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LitJson;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

public class GameServer
{
    public class Prop
    {
        public int item_id, value;
    }

    public class User
    {
        public string openid, nickname, headimgurl;
        public int level = 1, hp = 5;
        public double coin;
        public int reset_hp_time, red_pocket_time, time_red_pocket_limit, achievement_red_pocket_limit;
        public List<Prop> prop = new List<Prop>();
        internal int pendingTimeCoin, pendingDropCoin;
        internal bool noviceTaken, online;
        internal HashSet<int> awardedLevels = new HashSet<int>();
    }

    public class Order
    {
        public int pay_type = 1, status = 1, time, payment_time;
        public double amount;
        internal string openid, nickname;
    }

    public const int HpWindow = 1200, ChestCooldown = 180, DailyLimit = 30;
    static readonly byte[] Placeholder = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAEAAAABACAYAAACqaXHeAAAAJ0lEQVR42u3BAQ0AAADCoPdPbQ43oAAAAAAAAAAAAAAAAAAAAIB3A0BAAAGveg7oAAAAAElFTkSuQmCC");
    static readonly Random rng = new Random();

    public readonly Dictionary<string, User> users = new Dictionary<string, User>();
    public readonly List<Order> orders = new List<Order>();
    public readonly Dictionary<string, int> reports = new Dictionary<string, int>();
    public int exposes, clicks;
    public int releasedVersion = 10;
    public readonly HashSet<string> servedAdIds = new HashSet<string> { "qk_2", "qk_3a", "qk_3b", "qk_6", "qk_7" };
    public readonly List<Dictionary<string, object>> configs = new List<Dictionary<string, object>>
    {
        Conf(1, "privacy_policy", "隐私政策：只为游戏保存你的昵称和头像。"),
        Conf(2, "user_agreement", "用户协议：文明游戏。"),
        Conf(3, "help", "帮助：连出三个同色泡泡即可消除。"),
        Conf(4, "rank_desc", "排行榜每日零点刷新。"),
        Conf(5, "invite_desc", "邀请好友一起救小浣熊。"),
        Conf(8, "today_red_pocket_up", "{\"time_red_pocket\":30,\"achievement_red_pocket\":30}"),
        Conf(9, "share_text", "我在救救红包里领到了红包！"),
        Conf(10, "tx_switch", "0"),
        Conf(11, "qkad_limit", "{\"click_limit\":3,\"expo_limit\":5}"),
    };

    WebApplication app;
    public string Url;

    public static int Now => (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();

    static Dictionary<string, object> Conf(int id, string key, string value) =>
        new Dictionary<string, object> { { "id", id }, { "conf_key", key }, { "conf_value", value } };

    public static async Task Main(string[] args)
    {
        GameServer server = await Start(int.Parse(args[0]));
        Console.WriteLine("GameServer listening on " + server.Url);
        await server.app.WaitForShutdownAsync();
    }

    /// <summary>Serves on 127.0.0.1; port 0 takes a free one.</summary>
    public static async Task<GameServer> Start(int port)
    {
        WebApplicationBuilder builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls("http://127.0.0.1:" + port);
        var server = new GameServer { app = builder.Build() };
        server.app.Run(server.Handle);
        await server.app.StartAsync();
        server.Url = server.app.Urls.First();
        return server;
    }

    public Task Stop() => app.StopAsync();

    async Task Handle(HttpContext ctx)
    {
        string host = ctx.Request.Host.Host;
        string path = ctx.Request.Path.Value ?? "";
        string body = null;
        if (host == "game.adnetwork.example" && path.StartsWith("/V25/"))
        {
            var f = new Dictionary<string, string>();
            if (ctx.Request.HasFormContentType)
                foreach (var kv in await ctx.Request.ReadFormAsync()) f[kv.Key] = kv.Value[kv.Value.Count - 1];
            lock (this) body = Game(path.Substring(4), f);
        }
        else if (host == "ad.adnetwork.example")
        {
            lock (this) body = Ad(path, ctx.Request.Query["placement_id"].ToString());
        }
        else
        {
            ctx.Response.ContentType = "image/png";
            await ctx.Response.Body.WriteAsync(Placeholder);
            return;
        }
        if (body == null)
        {
            ctx.Response.StatusCode = 404;
            return;
        }
        ctx.Response.ContentType = "application/json; charset=utf-8";
        await ctx.Response.WriteAsync(body);
    }

    static string Reply(int code, string msg, string data) =>
        JsonMapper.ToJson(new Dictionary<string, object> { { "code", code }, { "ts", Now }, { "msg", msg }, { "data", data }, { "extra", "" } });

    static string Ok(object data) => Reply(0, "", data as string ?? JsonMapper.ToJson(data));

    static string Refuse(string msg) => Reply(1, msg, null);

    static int Int(Dictionary<string, string> f, string key) => int.TryParse(f.GetValueOrDefault(key), out int v) ? v : 0;

    /// <summary>The game server's answer to one API call; null for an unknown API.</summary>
    string Game(string api, Dictionary<string, string> f)
    {
        string openid = f.GetValueOrDefault("openid") ?? "";
        switch (api)
        {
            case "/user/login":
                if (openid == "") return Refuse("缺少openid");
                if (!users.TryGetValue(openid, out User created)) users[openid] = created = new User { openid = openid };
                created.nickname = f.GetValueOrDefault("nickname");
                created.headimgurl = f.GetValueOrDefault("headimgurl") ?? "";
                created.online = true;
                return Ok(created);
            case "/configure/find":
                Dictionary<string, object> row = configs.FirstOrDefault(c =>
                    f.ContainsKey("id") ? c["id"].ToString() == f["id"] : (string)c["conf_key"] == f.GetValueOrDefault("key"));
                return Ok(row ?? (object)"{}");
            case "/configure/gettx":
                return Ok(Conf(10, "tx_switch", Int(f, "version_code") > releasedVersion ? "1" : "0"));
            case "/user/getVersion":
                return Ok(releasedVersion > Int(f, "versionCode") ? Conf(0, "version_code", releasedVersion.ToString()) : (object)"[]");
            case "/ad/getAd":
                return Ok(AdConfigs());
            case "/order/getOrderList":
                return Ok(orders.AsEnumerable().Reverse().Take(20).Select(o => new Dictionary<string, object> { { "nickname", o.nickname }, { "amount", o.amount } }).ToList());
        }
        if (!users.TryGetValue(openid, out User u)) return Refuse("用户不存在");
        switch (api)
        {
            case "/user/bindWeChat":
                string newOpenid = f.GetValueOrDefault("new_openid") ?? "";
                if (newOpenid == "" || users.ContainsKey(newOpenid)) return Refuse("该微信已绑定");
                users.Remove(openid);
                users[newOpenid] = u;
                u.openid = newOpenid;
                u.nickname = f.GetValueOrDefault("nickname");
                u.headimgurl = f.GetValueOrDefault("headimgurl") ?? "";
                orders.Where(o => o.openid == openid).ToList().ForEach(o => o.openid = newOpenid);
                return Ok(u);
            case "/user/logout":
                u.online = false;
                return Ok("{}");
            case "/user/resume":
            case "/user/detail":
                if (u.hp <= 0 && Now - u.reset_hp_time >= HpWindow) u.hp = 5;
                return Ok(u);
            case "/user/saveHP":
                int action = Int(f, "action");
                if (action == 2 || action == 3) u.hp = 5;
                else if (action != 1 || u.hp <= 0) return Refuse("体力不足");
                else if (--u.hp == 0) u.reset_hp_time = Now;
                return Ok(u);
            case "/user/winLevel":
                u.level++;
                return Ok(u);
            case "/user/getLevelAwards":
                if (!u.awardedLevels.Add(Int(f, "level"))) return Refuse("本关奖励已领取");
                u.coin += 0.1;
                return Ok(u);
            case "/user/saveCoin":
                if (Int(f, "action") != 1 || u.noviceTaken) return Refuse("新手红包已领取");
                u.noviceTaken = true;
                u.coin += 0.3;
                return Ok(u);
            case "/user/getTimeRedPocketAwards":
                if (u.time_red_pocket_limit >= DailyLimit) return Refuse("今日宝箱次数已用完");
                if (Now - u.red_pocket_time < ChestCooldown) return Refuse("宝箱还未打开");
                u.pendingTimeCoin = rng.Next(1000, 5001);
                u.red_pocket_time = Now;
                return Ok(new Dictionary<string, object> { { "coin", u.pendingTimeCoin }, { "red_pocket_time", u.red_pocket_time } });
            case "/user/getAchievementRedPocketAwards":
                if (u.achievement_red_pocket_limit >= DailyLimit) return Refuse("今日红包次数已用完");
                u.pendingDropCoin = rng.Next(1000, 5001);
                return Ok(new Dictionary<string, object> { { "coin", u.pendingDropCoin }, { "red_pocket_time", u.red_pocket_time } });
            case "/user/receiveRedPocket":
                int kind = Int(f, "action");
                int pending = kind == 2 ? u.pendingTimeCoin : kind == 3 ? u.pendingDropCoin : 0;
                if (pending == 0) return Refuse("没有可领取的红包");
                u.coin += pending / 10000.0;
                if (kind == 2)
                {
                    u.pendingTimeCoin = 0;
                    u.time_red_pocket_limit++;
                }
                else
                {
                    u.pendingDropCoin = 0;
                    u.achievement_red_pocket_limit++;
                }
                return Ok(u);
            case "/user/receiveProp":
            case "/user/consumeProp":
                int item = Int(f, "prop_id");
                Prop p = u.prop.FirstOrDefault(x => x.item_id == item);
                if (api == "/user/consumeProp")
                {
                    if (p == null || p.value <= 0) return Refuse("道具不足");
                    p.value--;
                }
                else if (p == null) u.prop.Add(new Prop { item_id = item, value = 1 });
                else p.value++;
                return Ok(u);
            case "/user/gettxdw":
                return Ok(new List<int> { 1, 5, 10, 20 });
            case "/user/sendtx":
                double je = double.TryParse(f.GetValueOrDefault("je"), out double v) ? v : 0;
                if (je <= 0 || je > u.coin + 1e-9) return Refuse("余额不足");
                u.coin -= je;
                orders.Add(new Order { openid = u.openid, nickname = u.nickname, amount = je, time = Now });
                return Ok(u);
            case "/order/getList":
                List<Order> mine = orders.Where(o => o.openid == u.openid).ToList();
                return Ok(mine.Count == 0 ? "false" : (object)mine);
            case "/user/userBehaviorReport":
                string key = f.GetValueOrDefault("ad_id") + "/" + f.GetValueOrDefault("type");
                reports[key] = reports.GetValueOrDefault(key) + 1;
                return Ok("{}");
        }
        return null;
    }

    static Dictionary<string, object> AdConfig(int index, int type, int ratio, params string[] channels) =>
        new Dictionary<string, object>
        {
            { "ad_index", index }, { "ad_type", type }, { "ratio", ratio },
            { "channel_detail", channels.Select(c => new Dictionary<string, object> { { "channel_name", c.Split(':')[0] }, { "channel_ad_id", c.Split(':')[1] } }).ToList() },
        };

    /// <summary>For each ad index the types it shows; index 3's reward video has two weighted configs.</summary>
    static List<Dictionary<string, object>> AdConfigs() => new List<Dictionary<string, object>>
    {
        AdConfig(1, 1, 1, "csj:tt_fsv_1"),
        AdConfig(1, 3, 1, "csj:tt_feed_1"),
        AdConfig(2, 2, 1, "csj:tt_rv_2", "gdt:gdt_rv_2", "qk:qk_2"),
        AdConfig(3, 2, 3, "csj:tt_rv_3a", "gdt:gdt_rv_3a", "qk:qk_3a"),
        AdConfig(3, 2, 1, "csj:tt_rv_3b", "gdt:gdt_rv_3b", "qk:qk_3b"),
        AdConfig(4, 3, 1, "csj:tt_feed_4"),
        AdConfig(6, 2, 1, "csj:tt_rv_6", "gdt:gdt_rv_6", "qk:qk_6"),
        AdConfig(7, 2, 1, "csj:tt_rv_7", "gdt:gdt_rv_7", "qk:qk_7"),
    };

    /// <summary>The ad server: an ad for the ids it serves, whose expose and click URLs count here.</summary>
    string Ad(string path, string placement)
    {
        string root = "http://ad.adnetwork.example/ad/";
        switch (path)
        {
            case "/ad/load":
                if (!servedAdIds.Contains(placement)) return JsonMapper.ToJson(new Dictionary<string, object> { { "err_code", 40004 }, { "ad", null } });
                var ad = new Dictionary<string, object> { { "expose_url", root + "expose?placement_id=" + placement }, { "click_url", root + "click?placement_id=" + placement } };
                return JsonMapper.ToJson(new Dictionary<string, object> { { "err_code", 0 }, { "ad", ad } });
            case "/ad/expose":
                exposes++;
                return "{}";
            case "/ad/click":
                clicks++;
                return "{}";
        }
        return null;
    }
}
