using System;
using System.IO;
using System.Linq;
using Engine;
using Microsoft.AspNetCore.Builder;
using UnityEngine;

/// <summary>What the tests share: a new start of the game, the server stand-in on this machine, and frames until an event.</summary>
static class Game
{
    /// <summary>The owner "Champ" (device dev-7) has two enemies and 4 points; three others have fighters; two have a record.</summary>
    public const string Players = @"{
      ""LeaderBoard_Update_DateTime"": ""2026-12-01 09:00:00"", ""Add_Point"": 3,
      ""Players"": [
        { ""Id"": 1, ""NickName"": ""Iron"", ""Country"": ""us"", ""Level"": 4, ""Win"": 9, ""Times"": 12, ""Body_Type"": 0, ""Strength_Point"": 30, ""Awake_Point"": 15, ""Update_DateTime"": ""2026-12-01 08:30:00"" },
        { ""Id"": 2, ""NickName"": ""Sugar"", ""Country"": ""jp"", ""Level"": 2, ""Win"": 4, ""Lost"": 4, ""Times"": 8, ""Body_Type"": 1, ""Speed_Point"": 35 },
        { ""Id"": 7, ""Device_Id"": ""dev-7"", ""NickName"": ""Champ"", ""Country"": ""tw"", ""Level"": 1, ""Win"": 2, ""Lost"": 1, ""Times"": 3, ""Point"": 4,
          ""Body_Type"": 1, ""Strength_Point"": 10, ""Awake_Point"": 99, ""Level_Point"": 18, ""Update_DateTime"": ""2026-12-02 10:00:00"", ""Enemies"": [1, 2] },
        { ""Id"": 9, ""NickName"": ""Newbie"", ""Country"": ""fr"", ""Body_Type"": 0 }
      ] }";

    /// <summary>What a new process of the player starts with: the engine reset, and THelper's music state as at load.</summary>
    static void New_Process()
    {
        Host.Reset();
        foreach (var (field, value) in new (string, object)[] { ("FMusic_name", string.Empty), ("FPauseMusic", false), ("mLoaded", false) })
            typeof(THelper).GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, value);
    }

    /// <summary>A new start: no objects, no session, no cached users, fresh settings, device dev-7.</summary>
    public static void Fresh()
    {
        New_Process();
        Environment.SetEnvironmentVariable("PREFS_FILE", Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json"));
        Environment.SetEnvironmentVariable("DEVICE_ID", "dev-7");
        Environment.SetEnvironmentVariable("http_proxy", null);
        foreach (string name in new[] { "FACEBOOK_ACCOUNT", "GOOGLE_PLAYER", "GALLERY_PICTURE" }) Environment.SetEnvironmentVariable(name, null);
        TClient.Instance.Binding_Account = TClient.GUESTPLAYER;
        TClient.Instance.Binding_UID = TClient.Instance.Binding_NickName = TClient.Instance.Binding_Image_Url = string.Empty;
        TSend_Cmd.Session_Id = string.Empty;
        TUsers.Instance.Clear();
        TUsers.Instance.Owner = null;
        TLeaderBoard_Datas.Instance.Clear();
        TLeaderBoard_Datas.Instance.Update_DateTime = null;
        TBattle_Datas.Instance.Clear();
    }

    /// <summary>Starts the game as the player does: the title scene, then a second for the login chain.</summary>
    public static void Title()
    {
        Host.Load_Scene("Title");
        Host.Run(1f);
    }

    /// <summary>A new start of the game on the same machine: objects and session gone, settings kept.</summary>
    public static void Restart()
    {
        New_Process();
        TSend_Cmd.Session_Id = string.Empty;
        Title();
    }

    public static T Get<T>(string path) { return Host.Find(path).GetComponent<T>(); }

    public static string Text(string path) { return Get<UnityEngine.UI.Text>(path).text; }

    public static bool Shown(string path) { return Host.Find(path).activeInHierarchy; }

    /// <summary>Starts the server stand-in with a players file and points the game's server name at it.</summary>
    public static WebApplication Server(string players = Players)
    {
        string file = Path.Combine(Path.GetTempPath(), "players-" + Guid.NewGuid().ToString("N") + ".json");
        File.WriteAllText(file, players);
        WebApplication app = TGame_Server.Start(file, 0);
        Environment.SetEnvironmentVariable("http_proxy", app.Urls.First());
        return app;
    }

    public static void Stop(WebApplication app) { app.DisposeAsync().AsTask().Wait(); }

    /// <summary>Steps frames until the event arrives, and returns it (null when it never does).</summary>
    public static TEventArgs Wait(TEventArgs.IDs id, Func<TEventArgs, bool> match = null, int frames = 10)
    {
        TEventArgs seen = null;
        TEventArgs.OnEventArgsHandler handler = e => { if (e.ID == id && seen == null && (match == null || match(e))) seen = e; };
        TEventArgs.OnEventArgs += handler;
        try { for (int i = 0; i < frames && seen == null; i++) Host.Step(1f / 30f); }
        finally { TEventArgs.OnEventArgs -= handler; }
        return seen;
    }

    /// <summary>Logs in as the device's guest.</summary>
    public static void Login()
    {
        TClient.Instance.Req_Login();
        if (Wait(TEventArgs.IDs.Ret_Login) == null) throw new InvalidOperationException("no login");
    }
}
