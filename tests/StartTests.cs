/*
 * Checks the startup path, the restart flow and the standalone host. Startup covers login, the ad
 * config and limit requests, and the game scene load. The startup and restart tests go through
 * Play like the other files. Example runs the built Example.dll as a child process with dotnet,
 * writes its standard input and collects its exit code and output.
 */
using System;
using System.Diagnostics;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void NewPlayerLogsInAndEntersTheGameScene()
    {
        Play.Start();
        // On a fresh player, each startup request and the scene load happen exactly once.
        Assert.Equal(1, Play.Logged("apiName---->game.adnetwork.example/V25/user/login"));
        Assert.Equal(1, Play.Logged("apiName---->game.adnetwork.example/V25/ad/getAd"));
        Assert.Equal(1, Play.Logged("key---->qkad_limit"));
        Assert.Equal(1, Play.Logged("LoadScene RaccoonRescue/Scenes/game"));
        Assert.Equal(SystemInfo.deviceModel, DataMgr.Instance.deviceMode);
        string shown = Play.Show();
        Assert.Contains("panels: BubbleEndExplosion(Clone)\n", shown);
        Assert.Contains("cashVal: <b>0.00元</b>", shown);
        Assert.Contains("levelVal: <b>1</b>", shown);
        Assert.Contains("energyVal: <b>5/5</b>", shown);
        Assert.Contains("label: 领取", shown);

        // After three seconds the startup panel has closed and the game is in the Tutorial state.
        Play.Cmd("wait 3");
        Assert.Contains("panels: \n", Play.Show());
        Assert.Equal(GameState.Tutorial, GameEvent.Instance.GameStatus);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void UserInfoChangeRedrawsTheTopBar()
    {
        Play.Start();
        Play.Cmd("NetWorkMgr WinLevel");
        Assert.Contains("levelVal: <b>2</b>", Play.Show());
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void RestartReloadsTheGameSceneOnceAndKeepsThePlayer()
    {
        Play.Start();
        DataMgr data = DataMgr.Instance;
        UIMgr ui = UIMgr.Instance;
        // The second RestartGame adds nothing, so only one start explosion sits over the end
        // explosion.
        Play.Cmd("NetWorkMgr WinLevel", "UIMgr RestartGame", "UIMgr RestartGame");
        Assert.Contains("panels: BubbleStratExplosion(Clone), BubbleEndExplosion(Clone)\n", Play.Show());
        Assert.False(data.IsRestart);

        // The reload happens at two seconds: at 1.9 UIMgr is still the old instance, and at 2.0 it
        // is a new one while DataMgr survives.
        Play.Cmd("wait 1.9");
        Assert.Same(ui, UIMgr.Instance);
        Play.Cmd("wait 0.1");
        Assert.NotSame(ui, UIMgr.Instance);
        Assert.Same(data, DataMgr.Instance);
        Assert.Equal(2, Play.Logged("LoadScene RaccoonRescue/Scenes/game"));
        Assert.Contains("panels: BubbleEndExplosion(Clone)\n", Play.Show());
        Assert.Contains("levelVal: <b>2</b>", Play.Show());

        // Restarting from the lose panel loads the scene a third time after two seconds.
        Play.Cmd("UIMgr PushPanel GameLosePanel", "GameLosePanel RestartGame", "wait 2");
        Assert.Equal(3, Play.Logged("LoadScene RaccoonRescue/Scenes/game"));
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void ExampleHostWithoutAPlayerStaysOnTheLoadingSceneOrPrintsItsUsage()
    {
        // With an argument but no player, the host stays on the loading scene, runs show from its
        // input and exits with 0. With no argument it prints its usage and exits with 2.
        var empty = Example("show\n", "");
        Assert.Equal(0, empty.code);
        Assert.Contains("panels: \n", empty.output);
        Assert.Contains("script exceptions: 0", empty.output);
        var none = Example("");
        Assert.Equal(2, none.code);
        Assert.Contains("usage: ./play.sh OPENID", none.output);
    }

    static (int code, string output) Example(string input, params string[] args)
    {
        var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
        start.ArgumentList.Add(System.IO.Path.Combine(AppContext.BaseDirectory, "Example.dll"));
        foreach (string a in args) start.ArgumentList.Add(a);
        using Process p = Process.Start(start);
        p.StandardInput.Write(input);
        p.StandardInput.Close();
        // Standard output is read to the end before standard error, and line endings are
        // normalised to line feeds for the asserts.
        string output = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
        p.WaitForExit();
        return (p.ExitCode, output.Replace("\r\n", "\n"));
    }
}
