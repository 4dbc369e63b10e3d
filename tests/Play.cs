using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using UnityEngine;

/// <summary>The game started by the example's scenes against the stand-in server, in this process.</summary>
public static class Play
{
    public static readonly GameServer Server;

    static Play()
    {
        Server = GameServer.Start(0).GetAwaiter().GetResult();
        HttpClient.DefaultProxy = new WebProxy(Server.Url);
    }

    public static void Start(string openid = null)
    {
        Debug.lines.Clear();
        PlayerPrefs.DeleteAll();
        Scenes.Start(openid ?? Guid.NewGuid().ToString("N"), "Tester", "http://img.example/head.png");
    }

    public static void Cmd(params string[] lines)
    {
        foreach (string line in lines) Program.Run(line);
    }

    public static string Show() => Program.Show();

    public static GameServer.User User => Server.users[DataMgr.Instance.userinfo.openid];

    public static int Logged(string start) => Debug.lines.Count(l => l != null && l.StartsWith(start));

    public static GameObject Obj(string name) => Engine.objects.First(o => o.name == name || o.name == name + "(Clone)");

    /// <summary>The script's request guard drops the same call made again in the same or the next whole second.</summary>
    public static void NextSecond() => System.Threading.Thread.Sleep(2050);
}
