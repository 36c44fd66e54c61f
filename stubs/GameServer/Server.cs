// Stand-in for the game's server: an ASP.NET Core minimal API on 127.0.0.1. It takes the form that
// TSend_Cmd posts (AppId, Session_Id, Cmd as JSON, optional ImageData) and answers each request job
// with its reply job (TReq_X -> TRet_X, its Service_Id as the reply's Cmd_Id), as zlib-compressed
// JSON of {Cmd_Id, Job_Id, Cmd}, computed from the request and from players kept in memory, which start
// from a JSON file. A request it cannot answer gets a reply without Cmd. Uploaded pictures are
// served back at the Image_Url it hands out.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

public class TPlayer
{
    public int Id;
    public string Device_Id = string.Empty;
    public string Binding_Account = "GuestPlayer";
    public string Binding_UID = string.Empty;
    public string NickName = string.Empty;
    public string Image_Url = string.Empty;
    public string Country = "us";
    public string Login_DateTime = string.Empty;
    public int Level, Win, Lost, Times, Point, Level_Point;
    public int Body_Type = -1;
    public int Strength_Point, Speed_Point, Physical_Point, Agility_Point, Force_Point, Awake_Point;
    public string Update_DateTime = string.Empty;
    public List<int> Enemies = new List<int>();
}

/// <summary>The players file: the players, the leaderboard's update time, and the points one Add_Point grants.</summary>
public class TPlayers_File
{
    public List<TPlayer> Players = new List<TPlayer>();
    public string LeaderBoard_Update_DateTime = string.Empty;
    public int Add_Point = 1;
}

public class TGame_Server
{
    static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true };
    readonly TPlayers_File FData;
    readonly Dictionary<string, TPlayer> FSessions = new Dictionary<string, TPlayer>();
    readonly Dictionary<int, byte[]> FImages = new Dictionary<int, byte[]>();

    TGame_Server(string players_file)
    {
        FData = JsonSerializer.Deserialize<TPlayers_File>(File.ReadAllText(players_file), Options);
    }

    /// <summary>Starts listening on 127.0.0.1 at the port (0: any free port; the app's Urls tell which).</summary>
    public static WebApplication Start(string players_file, int port)
    {
        TGame_Server game = new TGame_Server(players_file);
        WebApplicationBuilder builder = WebApplication.CreateBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls("http://127.0.0.1:" + port);
        WebApplication app = builder.Build();
        app.MapPost("/", async (HttpContext http) =>
        {
            IFormCollection form = await http.Request.ReadFormAsync();
            IFormFile file = form.Files.GetFile("ImageData");
            byte[] image = null;
            if (file != null) { using MemoryStream ms = new MemoryStream(); await file.CopyToAsync(ms); image = ms.ToArray(); }
            string reply;
            lock (game) reply = game.Answer(form["Session_Id"], form["Cmd"], image, http.Request.Host.Value);
            return Results.Bytes(Compress(reply), "application/octet-stream");
        });
        app.MapGet("/image/{id:int}", (int id) =>
        {
            lock (game) return game.FImages.TryGetValue(id, out byte[] b) ? Results.Bytes(b, "application/octet-stream") : Results.NotFound();
        });
        app.Start();
        return app;
    }

    static byte[] Compress(string text)
    {
        using MemoryStream ms = new MemoryStream();
        using (ZLibStream z = new ZLibStream(ms, CompressionLevel.Optimal)) z.Write(Encoding.UTF8.GetBytes(text));
        return ms.ToArray();
    }

    static string Now() { return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"); }

    /// <summary>The envelope's JSON: the reply job with its Cmd, or without Cmd when the request cannot be answered.</summary>
    string Answer(string session_id, string cmd_json, byte[] image, string host)
    {
        string cmd_id = null, job_id = null;
        object cmd = null;
        try
        {
            JsonElement req = JsonDocument.Parse(cmd_json).RootElement;
            cmd_id = req.GetProperty("Service_Id").GetString();
            job_id = req.GetProperty("Job_Id").GetString();
            TPlayer owner = session_id != null && FSessions.TryGetValue(session_id, out TPlayer p) ? p : null;
            cmd = Job(job_id, new TRequest(req), owner, image, host);
        }
        catch (Exception e) when (e is JsonException || e is KeyNotFoundException || e is InvalidOperationException || e is ArgumentNullException) { }
        string reply_job = job_id != null && job_id.StartsWith("TReq_") ? "TRet_" + job_id.Substring(5) : job_id;
        return JsonSerializer.Serialize(new Dictionary<string, object>
        {
            { "Error", cmd == null }, { "Cmd_Id", cmd_id }, { "Job_Id", reply_job }, { "Cmd", cmd },
        }, Options);
    }

    class TRequest
    {
        readonly JsonElement FJson;
        public TRequest(JsonElement json) { FJson = json; }
        public int I(string name) { return FJson.TryGetProperty(name, out JsonElement e) && e.ValueKind == JsonValueKind.Number ? e.GetInt32() : 0; }
        public string S(string name) { return FJson.TryGetProperty(name, out JsonElement e) && e.ValueKind == JsonValueKind.String ? e.GetString() : string.Empty; }
    }

    TPlayer Player(int id) { return FData.Players.Find(p => p.Id == id); }

    static object User_Data(TPlayer p)
    {
        return new { p.Id, p.NickName, p.Image_Url, p.Login_DateTime, p.Country };
    }

    static object Battle_Data(TPlayer p)
    {
        return new { UId = p.Id, p.NickName, p.Image_Url, p.Level, p.Body_Type, p.Strength_Point, p.Speed_Point, p.Physical_Point, p.Agility_Point, p.Force_Point, p.Awake_Point };
    }

    static int Winner_Point(TPlayer owner, TPlayer enemy) { return Math.Max(0, enemy.Level - owner.Level + 1); }

    /// <summary>Players with a record, best first: level, then wins.</summary>
    List<TPlayer> Board()
    {
        return FData.Players.Where(p => p.Times > 0).OrderByDescending(p => p.Level).ThenByDescending(p => p.Win).ThenBy(p => p.Id).ToList();
    }

    /// <summary>Other players with a fighter, nearest in level first.</summary>
    List<TPlayer> Opponents(TPlayer owner)
    {
        return FData.Players.Where(p => p != owner && p.Body_Type >= 0).OrderBy(p => Math.Abs(p.Level - owner.Level)).ThenBy(p => p.Id).Take(10).ToList();
    }

    object Job(string job, TRequest req, TPlayer owner, byte[] image, string host)
    {
        if (job == "TReq_Login" || job == "TReq_Update_Login") return Login(req);
        if (owner == null) return null;
        switch (job)
        {
            case "TReq_User_Data":
                TPlayer user = Player(req.I("UId"));
                return user == null ? null : new { User_Data = User_Data(user) };
            case "TReq_Title_Data":
                return new { Enemy_CC = owner.Enemies.Count };
            case "TReq_Level_Data":
                return new
                {
                    owner.Level, owner.Win, owner.Lost, owner.Times, owner.Point, owner.Body_Type, owner.Strength_Point, owner.Speed_Point,
                    owner.Physical_Point, owner.Agility_Point, owner.Force_Point, owner.Awake_Point, owner.Level_Point, owner.Update_DateTime,
                };
            case "TReq_Update_Point":
                return Update_Point(req, owner);
            case "TReq_Add_Point":
                owner.Point += FData.Add_Point;
                return new { FData.Add_Point, owner.Point };
            case "TReq_LeaderBoard_Datas":
                List<TPlayer> board = Board();
                int rank = board.IndexOf(owner) + 1;
                return new
                {
                    Total_CC = board.Count, Owner_Rank = rank, Owner_Level = owner.Level, Owner_Win = owner.Win, Owner_Times = owner.Times,
                    Owner_Rank_Update_DateTime = rank > 0 ? owner.Update_DateTime : string.Empty, FData.LeaderBoard_Update_DateTime,
                };
            case "TReq_LeaderBoard_Data":
                int r = req.I("Rank");
                List<TPlayer> rows = Board();
                if (r < 1 || r > rows.Count) return null;
                TPlayer row = rows[r - 1];
                return new { Rank = r, UId = row.Id, row.Level, row.Win, row.Times, row.Update_DateTime };
            case "TReq_Battle_Datas":
                return new { UId_ary = Opponents(owner).Select(p => p.Id).ToArray() };
            case "TReq_Enemy_Datas":
                return new { UId_ary = owner.Enemies.ToArray() };
            case "TReq_Battle_Data":
                TPlayer other = Player(req.I("Battle_UId"));
                if (other == null) return null;
                return new { UId = other.Id, other.Level, other.Win, other.Lost, other.Times, Winner_Point = Winner_Point(owner, other), other.Update_DateTime };
            case "TReq_Challenge_Data":
                TPlayer enemy = req.I("Enemy_UId") == 0 ? Opponents(owner).FirstOrDefault() : Player(req.I("Enemy_UId"));
                if (enemy == null || enemy == owner) return null;
                return new { Owner_Data = Battle_Data(owner), Enemy_User_Data = User_Data(enemy), Enemy_Data = Battle_Data(enemy), Winner_Point = Winner_Point(owner, enemy) };
            case "TReq_Update_Challenge":
                return Update_Challenge(req, owner);
            case "TReq_Update_ProFile":
                if (req.S("NickName").Length > 0) owner.NickName = req.S("NickName");
                if (image != null)
                {
                    FImages[owner.Id] = image;
                    owner.Image_Url = string.Format("http://{0}/image/{1}?v={2}", host, owner.Id, Guid.NewGuid().ToString("N"));
                }
                return new { User_Data = User_Data(owner) };
        }
        return null;
    }

    /// <summary>Finds the player of a Google or Facebook binding, or a guest by device, or makes a new one with no fighter and no points.</summary>
    object Login(TRequest req)
    {
        string account = req.S("Binding_Account");
        bool guest = account == "GuestPlayer" || account.Length == 0;
        TPlayer p = guest
            ? FData.Players.Find(x => x.Binding_Account == "GuestPlayer" && x.Device_Id == req.S("Device_Id"))
            : FData.Players.Find(x => x.Binding_Account == account && x.Binding_UID == req.S("Binding_UID"));
        if (p == null)
        {
            p = new TPlayer { Id = FData.Players.Count == 0 ? 1 : FData.Players.Max(x => x.Id) + 1, Device_Id = req.S("Device_Id"), Binding_Account = guest ? "GuestPlayer" : account, Binding_UID = req.S("Binding_UID") };
            p.NickName = req.S("Binding_NickName").Length > 0 ? req.S("Binding_NickName") : "Guest" + p.Id;
            p.Image_Url = req.S("Binding_Image_Url");
            FData.Players.Add(p);
        }
        p.Login_DateTime = Now();
        string session = Guid.NewGuid().ToString("N");
        FSessions[session] = p;
        return new { Session_Id = session, User_Data = User_Data(p) };
    }

    /// <summary>Takes the new stats and body type; Point falls by the points spent. Lowering a stat or spending more than Point is refused.</summary>
    static object Update_Point(TRequest req, TPlayer p)
    {
        int[] now = { p.Strength_Point, p.Speed_Point, p.Physical_Point, p.Agility_Point, p.Force_Point, p.Awake_Point };
        int[] next = { req.I("Strength_Point"), req.I("Speed_Point"), req.I("Physical_Point"), req.I("Agility_Point"), req.I("Force_Point"), req.I("Awake_Point") };
        int spent = 0;
        for (int i = 0; i < 6; i++)
        {
            if (next[i] < now[i]) return null;
            spent += next[i] - now[i];
        }
        if (spent > p.Point) return null;
        p.Point -= spent;
        p.Body_Type = req.I("Body_Type");
        (p.Strength_Point, p.Speed_Point, p.Physical_Point, p.Agility_Point, p.Force_Point, p.Awake_Point) = (next[0], next[1], next[2], next[3], next[4], next[5]);
        return new { p.Point, p.Body_Type, p.Strength_Point, p.Speed_Point, p.Physical_Point, p.Agility_Point, p.Force_Point, p.Awake_Point };
    }

    /// <summary>
    /// Counts the fight. A win adds Win and the Winner_Point to Level_Point and levels up each time
    /// Level_Point reaches (Level+1)*10; a loss adds Lost and makes the winner one of the owner's enemies.
    /// </summary>
    object Update_Challenge(TRequest req, TPlayer owner)
    {
        TPlayer enemy = Player(req.I("Enemy_UId"));
        if (enemy == null) return null;
        owner.Times++;
        bool level_up = false;
        if (req.I("Winner_UId") == owner.Id)
        {
            owner.Win++;
            owner.Level_Point += Winner_Point(owner, enemy);
            while (owner.Level_Point >= (owner.Level + 1) * 10) { owner.Level++; level_up = true; }
        }
        else
        {
            owner.Lost++;
            if (!owner.Enemies.Contains(enemy.Id)) owner.Enemies.Add(enemy.Id);
        }
        owner.Update_DateTime = FData.LeaderBoard_Update_DateTime = Now();
        return new { Level_Up = level_up, owner.Level };
    }
}
