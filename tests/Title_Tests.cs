/*
 * Drives the title scene through the Host helpers, clicking, pressing keys, scrolling and
 * advancing time, and checks panels, texts, colours, game data and the Host log. Each test gets a
 * fresh game state and a running server from the constructor; Dispose stops whichever server
 * FServer holds last. Helpers from the static Game class (Title, Restart, Shown, Text, Get) are
 * shared by every test. Tests that need other player data call Restart_Server before Title, so the
 * scene loads against the new data. Panel checks go through Only_Shown, which compares every name
 * in Panels at once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Engine;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game;

/// <summary>The title scene from its start, driven as a player would, with the server stand-in running.</summary>
public class Title_Tests : IDisposable
{
    /// <summary>
    /// Every panel Only_Shown checks; a panel missing from this list is never checked for being
    /// hidden.
    /// </summary>
    static readonly string[] Panels = { "Logo_Plane", "Battle_Plane", "Enemy_Plane", "LeaderBoard_Plane", "Strength_Plane", "Options_Plane", "Choose_Plane", "Help_Plane" };
    /// <summary>
    /// The server in use; Restart_Server replaces it so that Dispose stops the latest one.
    /// </summary>
    WebApplication FServer;

    public Title_Tests()
    {
        // Fresh runs before the server starts, so the server is started against the reset state.
        Fresh();
        FServer = Server();
    }

    public void Dispose() { Game.Stop(FServer); }

    void Restart_Server(string players)
    {
        // The old server is stopped before the new one starts with the given player JSON.
        Game.Stop(FServer);
        FServer = Server(players);
    }

    static void Only_Shown(string panel)
    {
        // The message names the failing panel and its state: if "Help_Plane" is expected but
        // hidden, the message reads "Help_Plane hidden"; if another panel is visible, "<name>
        // shown".
        foreach (string p in Panels) Assert.True(Shown(p) == (p == panel), p + (p == panel ? " hidden" : " shown"));
    }

    static List<GameObject> Cells<T>() where T : Component
    {
        // Only active objects count, so inactive rows are skipped; the result follows Host.Objects
        // order, which is why callers sort rows by Index_Text.
        return Host.Objects().Where(g => g.activeInHierarchy && g.GetComponent<T>() != null).ToList();
    }

    /// <summary>
    /// First throws when no child Text has that name, so a missing label fails the test at once
    /// rather than comparing against null.
    /// </summary>
    static string Cell_Text(GameObject cell, string child) { return cell.transform.GetComponentsInChildren<Text>().First(t => t.name == child).text; }

    static bool Curtain_Down()
    {
        // True only once layer 0 of the Curtain animator has entered the CurtainDown state; a
        // transition still on its way does not count.
        return Get<Animator>("Curtain").GetCurrentAnimatorStateInfo(0).shortNameHash == Animator.StringToHash("CurtainDown");
    }

    [Fact]
    public void Start_Shows_The_Busy_Window_Then_The_Logo_With_Its_Badges()
    {
        Host.Load_Scene("Title");
        // One frame at 30 frames per second, before any reply has arrived, so the busy window is
        // still up.
        Host.Step(1f / 30f);
        Assert.True(Shown("Busy_Window"));
        Host.Run(1f);
        Assert.False(Shown("Busy_Window"));
        Only_Shown("Logo_Plane");
        Assert.True(Shown("Enemy_Button"));
        // The badge counts and the "3+" board total come from the player data Server() starts with
        // by default.
        Assert.Equal("2", Text("Enemy_Message_Text"));
        Assert.Equal("4", Text("Point_Message_Text"));
        Assert.Equal("3+", Text("LeaderBoard_Player_CC_Text"));
        Assert.Contains("play bgm/title", Host.Log);
    }

    [Fact]
    public void Badges_Stop_At_99_And_Hide_At_0_And_The_Board_Total_Is_Short()
    {
        // 1200 extra players with ids 100 to 1299 put the board total above a thousand, which is
        // expected to read "1.2K+".
        string others = string.Join(",", Enumerable.Range(100, 1200).Select(i => "{ \"Id\": " + i + ", \"Times\": 1, \"Body_Type\": 0 }"));
        // 120 enemy ids (100 to 219) and 150 points both go past 99, so both badges are expected
        // to show "99".
        string enemies = string.Join(",", Enumerable.Range(100, 120));
        Restart_Server("{ \"Players\": [ { \"Id\": 7, \"Device_Id\": \"dev-7\", \"Point\": 150, \"Body_Type\": 1, \"Enemies\": [" + enemies + "] }, " + others + " ] }");
        Title();
        Assert.Equal("99", Text("Enemy_Message_Text"));
        Assert.Equal("99", Text("Point_Message_Text"));
        Assert.Equal("1.2K+", Text("LeaderBoard_Player_CC_Text"));

        // After Restart the device id matches no player in the list, and the badges are expected
        // to be hidden.
        Environment.SetEnvironmentVariable("DEVICE_ID", "dev-new");
        Restart();
        Assert.False(Shown("Point_Message_Image"));
        Assert.False(Shown("Enemy_Button"));
    }

    [Fact]
    public void Logo_Buttons_Open_Their_Panels_And_Back_Or_Escape_Return()
    {
        Title();
        // The third value picks how each panel is left: Escape for Battle, Enemy and LeaderBoard,
        // the Back button for Strength and Options.
        foreach (var (button, panel, escape) in new[] { ("Play_Button", "Battle_Plane", true), ("Enemy_Button", "Enemy_Plane", true), ("LeaderBoard_Button", "LeaderBoard_Plane", true), ("Strength_Button", "Strength_Plane", false), ("Options_Button", "Options_Plane", false) })
        {
            Assert.True(Host.Click(button));
            Host.Run(0.5f);
            Only_Shown(panel);
            if (escape) Host.Key(KeyCode.Escape); else Host.Click(panel + "/Back_Button");
            Host.Run(0.2f);
            Only_Shown("Logo_Plane");
        }

        // Help opened from a panel returns to that panel, not to the logo.
        foreach (var (button, panel) in new[] { ("Play_Button", "Battle_Plane"), ("Enemy_Button", "Enemy_Plane") })
        {
            Host.Click(button);
            Host.Run(0.5f);
            Host.Click(panel + "/Help_Button");
            Host.Step(0.1f);
            Only_Shown("Help_Plane");
            Host.Click("Help_Plane/Back_Button");
            Host.Run(0.5f);
            Only_Shown(panel);
            Host.Click(panel + "/Back_Button");
            Host.Step(0.1f);
        }

        // Without a fighter, Play, Strength and Enemy go to the fighter choice first.
        foreach (var (button, page) in new[] { ("Play_Button", TTitle_Manger.TPlane_Ids.Battle_Plane), ("Strength_Button", TTitle_Manger.TPlane_Ids.Strength_Plane), ("Enemy_Button", TTitle_Manger.TPlane_Ids.Enemy_Plane) })
        {
            GameData.Instance.Body_Type = -1;
            Host.Click(button);
            Host.Step(0.1f);
            Only_Shown("Choose_Plane");
            // Plane_Page records which page the button asked for, so the choice can open it
            // afterwards.
            Assert.Equal(page, TChoose_Plane.Plane_Page);
            Host.Click("Choose_Plane/Back_Button");
            Host.Step(0.1f);
            Only_Shown("Logo_Plane");
        }
    }

    [Fact]
    public void Fighter_Choice_Sends_The_Point_Update_A_Second_Later_And_Opens_The_Page_Asked_For()
    {
        Title();
        GameData.Instance.Body_Type = -1;
        Host.Click("Strength_Button");
        Host.Step(0.1f);
        Host.Click("Player0_Button");
        Assert.Equal(0, GameData.Instance.Body_Type);
        // All three buttons are disabled right after the choice, so a second tap cannot start
        // another update.
        Assert.False(Get<Button>("Player0_Button").interactable || Get<Button>("Player1_Button").interactable || Get<Button>("Choose_Plane/Back_Button").interactable);

        // At 0.8 s the choice panel is still up; only after 1.3 s in total is the Strength page
        // shown, in line with the one-second delay.
        Host.Run(0.8f);
        Only_Shown("Choose_Plane");
        Host.Run(0.5f);
        Only_Shown("Strength_Plane");
        Assert.Equal(0, GameData.Instance.Body_Type);
        // The button for the body type just chosen is not interactable.
        Assert.False(Get<Button>("Body_Type_Button0").interactable);
    }

    [Fact]
    public void Opponent_List_Fills_Its_Rows_And_A_Second_Tap_Lowers_The_Curtain()
    {
        Title();
        Host.Click("Play_Button");
        Host.Run(1.5f);
        // Single fails if there is no title cell or more than one.
        GameObject title = Cells<TBattle_Title_CellView>().Single();
        Assert.Equal("<size='32'>Lv</size>1", Cell_Text(title, "Level_Text"));
        Assert.Equal("<size='20'>Win:</size> 2", Cell_Text(title, "Win_Text"));
        Assert.Equal("<size='20'>Times:</size> 3", Cell_Text(title, "Times_Text"));
        Assert.Equal("Advanced to the next level you need: 2 pt", Cell_Text(title, "Level_Info_Text"));

        // Sorting by the index text as a string holds for one-digit indexes; "10" would sort
        // before "2".
        List<GameObject> rows = Cells<TBattle_Index_CellView>().OrderBy(c => Cell_Text(c, "Index_Text")).ToList();
        Assert.Equal(new[] { "Sugar", "Newbie", "Iron" }, rows.Select(r => Cell_Text(r, "NickName_Text")));
        Assert.Equal(new[] { "1", "2", "3" }, rows.Select(r => Cell_Text(r, "Index_Text")));
        Assert.Equal("<size='32'>Lv</size>4", Cell_Text(rows[2], "Level_Text"));
        Assert.Equal("<size='20'>Win:</size> 9", Cell_Text(rows[2], "Win_Text"));
        Assert.Equal("<size='20'>Times:</size> 12", Cell_Text(rows[2], "Times_Text"));
        Assert.Equal(new[] { "+<size='64'>2</size>pt", "+<size='64'>0</size>pt", "+<size='64'>4</size>pt" }, rows.Select(r => Cell_Text(r, "Point_Text")));

        // The first tap only marks the row red and leaves the others black; the curtain stays up
        // until the same row is tapped again.
        Host.Click(rows[2]);
        Host.Step(0.1f);
        Assert.Equal(Color.red, rows[2].GetComponent<Image>().color);
        Assert.Equal(Color.black, rows[0].GetComponent<Image>().color);
        Assert.False(Curtain_Down());
        Host.Click(rows[2]);
        // Iron's row (index 3) carries enemy id 1.
        Assert.Equal(1, GameData.Instance.Enemy_UId);
        Assert.True(Curtain_Down());
    }

    [Fact]
    public void Enemy_List_Challenges_A_Random_Enemy_When_None_Is_Selected()
    {
        Title();
        Host.Click("Enemy_Button");
        Host.Run(1.5f);
        List<GameObject> rows = Cells<TEnemy_Index_CellView>();
        Assert.Equal(new[] { "Iron", "Sugar" }, rows.Select(r => Cell_Text(r, "NickName_Text")).OrderBy(n => n));
        Assert.True(Get<Button>("Enemy_Plane/Challenge_Button").interactable);
        // Clearing the selection makes Challenge choose on its own; the result must be one of the
        // two listed enemies.
        GameData.Instance.Enemy_UId = 0;
        Host.Click("Enemy_Plane/Challenge_Button");
        Assert.Contains(GameData.Instance.Enemy_UId, new[] { 1, 2 });
        Assert.True(Curtain_Down());
    }

    [Fact]
    public void Empty_Lists_Show_None_Data_And_Challenge_Needs_An_Enemy()
    {
        // The owner is the only player and has no points or enemies, so all three lists come back
        // empty.
        Restart_Server("{ \"Players\": [ { \"Id\": 7, \"Device_Id\": \"dev-7\", \"Body_Type\": 1 } ] }");
        Title();
        Host.Click("Play_Button");
        Host.Run(1f);
        Assert.Equal("None Data..", Text("TBattle_NoneData_CellView(Clone)/None_Data_Image_Text"));
        Host.Click("Battle_Plane/Back_Button");
        // Plane_Id is set directly to open the Enemy panel without going through the logo button.
        TTitle_Manger.Instance.Plane_Id = TTitle_Manger.TPlane_Ids.Enemy_Plane;
        Host.Run(1f);
        Assert.Equal("None Data..", Text("Enemy_Plane/None_Data_Image_Text"));
        Assert.False(Get<Button>("Enemy_Plane/Challenge_Button").interactable);
        Host.Key(KeyCode.Escape);
        Host.Step(0.1f);
        Host.Click("LeaderBoard_Button");
        Host.Run(1f);
        Assert.Equal("None Data..", Text("TLeaderBoard_NoneData_CellView(Clone)/None_Data_Image_Text"));
        // With no rows, the owner's rank text is hidden and the no-data text is shown in its
        // place.
        Assert.True(Shown("NoneData_Text"));
        Assert.False(Shown("Rank_Text"));
    }

    [Fact]
    public void LeaderBoard_Shows_The_Owners_Rank_And_Rows_By_Rank()
    {
        Title();
        Host.Click("LeaderBoard_Button");
        Host.Run(1.5f);
        Assert.Equal("3rd", Text("Rank_Text"));
        Assert.False(Shown("NoneData_Text"));
        List<GameObject> rows = Cells<TLeaderBoard_Index_CellView>().OrderBy(c => Cell_Text(c, "Index_Text")).ToList();
        Assert.Equal(new[] { "1st", "2nd", "3rd" }, rows.Select(r => Cell_Text(r, "Index_Text")));
        Assert.Equal(new[] { "Iron", "Sugar", "Champ" }, rows.Select(r => Cell_Text(r, "NickName_Text")));
        Assert.Equal("ID:1", Cell_Text(rows[0], "Id_Text"));
        TLeaderBoard_Data first = TLeaderBoard_Datas.Instance.Get_By_Rank(1);
        // The top row's data carries Flag 1.
        Assert.Equal(1, first.Flag);

        // The same board time keeps the rows fetched before.
        Host.Key(KeyCode.Escape);
        Host.Step(0.1f);
        Host.Click("LeaderBoard_Button");
        Host.Run(1.5f);
        // Assert.Same checks object identity: reopening the board within the same board time keeps
        // the object fetched before and does not build a new one.
        Assert.Same(first, TLeaderBoard_Datas.Instance.Get_By_Rank(1));
    }

    [Fact]
    public void A_Row_Shown_Again_Waits_Behind_Its_Busy_Image_Until_Its_Player_Is_Loaded()
    {
        // Eight players with ids 20 to 27 are added before the closing of Game.Players; if that
        // closing text differs, Replace leaves the JSON unchanged and the extra rows never appear.
        string many = Game.Players.Replace("\n      ] }", string.Concat(Enumerable.Range(20, 8).Select(i => ", { \"Id\": " + i + ", \"NickName\": \"P" + i + "\", \"Level\": 1, \"Times\": 1, \"Body_Type\": 0 }")) + " ] }");
        foreach (var (button, list, reply) in new[] { ("Play_Button", "Battle_Plane/Scroller", TEventArgs.IDs.Ret_Battle_Data), ("LeaderBoard_Button", "LeaderBoard_Plane/Scroller", TEventArgs.IDs.Ret_LeaderBoard_Data) })
        {
            // Each list starts from a fresh state and a new server, so nothing fetched for the
            // first list is reused by the second.
            Fresh();
            Restart_Server(many);
            Title();
            Host.Click(button);
            Host.Run(1.5f);
            // Counts drawn row contents: active objects named Contect_Object whose parent name
            // contains "Index", so title and no-data cells are left out.
            Func<int> drawn = () => Host.Objects().Count(g => g.activeInHierarchy && g.name == "Contect_Object" && g.transform.parent.name.Contains("Index"));
            // The rows below ask for their data; rows whose data has come, but not yet their players, come back into view.
            Host.Scroll(list, 1f);
            int loaded = drawn();
            // At most ten frames (a third of a second) are stepped, stopping as soon as the data
            // reply is queued but before players are loaded.
            for (int i = 0; i < 10 && !TEventArgs.EventQueue.Any(e => e.ID == reply); i++) Host.Step(1f / 30f);
            Assert.Contains(TEventArgs.EventQueue, e => e.ID == reply);
            Host.Scroll(list, 0f);
            Host.Scroll(list, 1f);
            // Scrolling away and back must not draw more rows while their players are still
            // loading.
            Assert.Equal(loaded, drawn());
            Host.Run(1f);
            // Once the players have loaded, ten rows are drawn.
            Assert.Equal(10, drawn());
        }
    }

    [Fact]
    public void Strength_Points_Are_Added_And_Removed_Within_The_Rules_And_OK_Sends_Them()
    {
        Title();
        Host.Click("Strength_Button");
        Host.Run(0.5f);
        // The owner starts with 4 unspent points; with nothing added, Sub and OK are disabled.
        Assert.Equal("4", Text("Point_Text"));
        Assert.Equal(Color.green, Get<Text>("Point_Text").color);
        Assert.False(Get<Button>("Sub_Strength_Point_Button").interactable);
        Assert.False(Get<Button>("OK_Button").interactable);

        Assert.True(Host.Click("Add_Strength_Point_Button"));
        Assert.True(Host.Click("Add_Strength_Point_Button"));
        // Two adds take strength from 10 to 12 and the unspent points from 4 to 2.
        Assert.Equal(("12", "2"), (Text("Strength_Point_Text"), Text("Point_Text")));
        Assert.Equal((Color.yellow, Color.red), (Get<Text>("Strength_Point_Text").color, Get<Text>("Point_Text").color));
        // Series 1 holds the new value: Lerp(20, 100, 0.12) = 20 + 80 × 0.12 = 29.6. Series 0
        // keeps the saved 10, giving 28.
        Assert.Equal(Mathf.Lerp(20f, 100f, 0.12f), Get<WMG_Radar_Graph>("RadarGraph").Datas_List[1][0]);
        Assert.Equal(Mathf.Lerp(20f, 100f, 0.10f), Get<WMG_Radar_Graph>("RadarGraph").Datas_List[0][0]);
        Assert.True(Get<Button>("OK_Button").interactable);

        Assert.True(Host.Click("Sub_Strength_Point_Button"));
        Assert.True(Host.Click("Sub_Strength_Point_Button"));
        // The third Sub is refused because strength is back at its saved value of 10; Click
        // returns false.
        Assert.False(Host.Click("Sub_Strength_Point_Button"));
        Assert.Equal("10", Text("Strength_Point_Text"));

        // A stat stops at 100, and nothing is added without an unspent point.
        Assert.True(Host.Click("Add_Awake_Point_Button"));
        // One add brings Awake to 100, and the next add is refused.
        Assert.Equal("100", Text("Awake_Point_Text"));
        Assert.False(Host.Click("Add_Awake_Point_Button"));
        Host.Click("Add_Speed_Point_Button");
        Host.Click("Add_Speed_Point_Button");
        Host.Click("Add_Speed_Point_Button");
        // Four points go: one to Awake and three to Speed, leaving 0, so every Add button turns
        // off.
        Assert.Equal("0", Text("Point_Text"));
        Assert.False(Get<Button>("Add_Force_Point_Button").interactable);

        Host.Click("OK_Button");
        Host.Run(0.3f);
        Assert.True(Shown("Power_Up_Plane"));
        // OK commits the spent points: 0 left, Awake 100, Speed 3.
        Assert.Equal((0, 100, 3), (GameData.Instance.Point, GameData.Instance.Awake_Point, GameData.Instance.Speed_Point));
        // The power-up sound pauses the music, even while the panel's new music is still fading in.
        AudioSource music = Get<AudioSource>("MusicManager");
        Host.Run(1f);
        // One second after OK the music is still paused by the power-up sound.
        Assert.False(music.isPlaying);
        Host.Run(1.2f);
        Assert.False(Shown("Power_Up_Plane"));
        // By 2.5 s the power-up panel has closed and the Strength music plays again.
        Assert.True(music.isPlaying);
        Assert.Equal("bgm/strength", music.clip.name);
        Assert.Contains("sound sound/get_point", Host.Log);
        Assert.Equal(Color.green, Get<Text>("Speed_Point_Text").color);
    }

    [Fact]
    public void Points_For_An_Ad_Are_Thanked_For_And_Counted()
    {
        Title();
        Host.Click("Strength_Button");
        Host.Run(0.5f);
        Host.Click("Point_Button");
        // The Point button asks for a rewarded video, and the reward is counted without any
        // further input.
        Assert.Contains("ad video rewardedVideo", Host.Log);
        Host.Run(0.3f);
        Assert.True(Shown("Thank_You_Plane"));
        Assert.Equal("+<size='108'>3</size>pt", Text("Thank_You_Point_Text"));
        Host.Run(2.2f);
        Assert.False(Shown("Thank_You_Plane"));
        // The 3 points from the thank-you panel are added to the 4 held before: 7.
        Assert.Equal("7", Text("Point_Text"));
    }

    [Fact]
    public void Options_Show_The_Profile_And_A_Typed_Nickname_Is_Kept_By_The_Server()
    {
        Title();
        Host.Click("Options_Button");
        Host.Step(0.1f);
        Assert.Equal("7", Text("ID_Text"));
        Assert.Equal("Champ", Get<InputField>("NickName_InputField").text);
        Assert.Equal("Guest", Text("Binding_Text"));
        Assert.EndsWith("Lv</size></color>1", Text("Options_Plane/Level_Text"));
        Assert.EndsWith(" 2", Text("Options_Plane/Win_Text"));
        Assert.EndsWith(" 3", Text("Options_Plane/Times_Text"));

        InputField field = Get<InputField>("NickName_InputField");
        field.text = "Slugger";
        // Setting text does not raise onEndEdit, so the event is raised by hand, as finishing an
        // edit would.
        field.onEndEdit.Invoke(field.text);
        Host.Run(0.3f);

        // After Restart the nickname is read back from the server, which shows that the server
        // kept it.
        Restart();
        Host.Click("Options_Button");
        Host.Step(0.1f);
        Assert.Equal("Slugger", Get<InputField>("NickName_InputField").text);
    }

    [Fact]
    public void Sound_And_Music_Switches_And_Sliders_Are_Kept_After_A_Restart()
    {
        Title();
        AudioSource music = Get<AudioSource>("MusicManager");
        Host.Click("Options_Button");
        Host.Step(0.1f);
        Host.Click("Music_Button");
        Assert.True(Shown("Music_Disabled_Image"));
        // Turning music off sets the volume to 0; moving the slider to 0.4 turns it back on at
        // that volume.
        Assert.Equal(0f, music.volume);
        Get<Slider>("Music_Slider").value = 0.4f;
        Assert.False(Shown("Music_Disabled_Image"));
        Assert.Equal(0.4f, music.volume);

        Host.Click("Sound_Button");
        Assert.True(Shown("Sound_Disabled_Image"));
        // Marks the log length so that only lines logged after this point are checked.
        int logged = Host.Log.Count;
        // With sound switched off, the button press logs no sound line; music goes off again here,
        // which is why it is expected off after the restart.
        Host.Click("Music_Button");
        Assert.DoesNotContain(Host.Log.Skip(logged), l => l.StartsWith("sound"));
        Get<Slider>("Sound_Slider").value = 0.5f;
        Assert.False(Shown("Sound_Disabled_Image"));
        Host.Click("Options_Plane/Back_Button");
        // Moving the sound slider turns sound back on, and the next press plays at the slider's
        // 0.5.
        Assert.Contains("sound sound/press_button at 0.5", Host.Log);

        Restart();
        Host.Click("Options_Button");
        Host.Step(0.1f);
        // After Restart, both switches and both slider values are as they were left.
        Assert.True(Shown("Music_Disabled_Image"));
        Assert.False(Shown("Sound_Disabled_Image"));
        Assert.Equal((0.4f, 0.5f), (Get<Slider>("Music_Slider").value, Get<Slider>("Sound_Slider").value));
    }

    [Fact]
    public void Rate_Us_And_King_Open_Their_Addresses()
    {
        Title();
        Host.Click("RateUs_Button");
        Host.Click("King_Button");
        // Each button logs a url line with its own address.
        Assert.Contains("url market://details?id=com.mivotec.playjumper", Host.Log);
        Assert.Contains("url https://www.facebook.com/sample.studio.page/", Host.Log);
    }

    [Fact]
    public void Escape_On_The_Logo_Leaves_Through_The_Exit_Scene()
    {
        Title();
        Host.Key(KeyCode.Escape);
        Host.Step(0.1f);
        // Escape on the logo first lowers the curtain; the scene changes to ExitGame only after
        // the run that follows.
        Assert.True(Curtain_Down());
        Host.Run(1f);
        Assert.Equal("ExitGame", Host.Scene_Name);
        Assert.True(Host.Quit);
    }

    [Fact]
    public void Without_The_Server_The_Fault_Window_Opens_And_Its_Exit_Leaves()
    {
        // The server is stopped before the title loads, so the first request fails.
        Game.Stop(FServer);
        Title();
        Assert.True(Shown("Discount_Window"));
        Assert.False(Shown("Busy_Window"));
        Assert.Equal(("Connect Fault!!!", "Exit Game"), (Text("Message_Text"), Text("Exit_Button_Text")));
        Host.Click("Exit_Button");
        Host.Run(1f);
        Assert.True(Host.Quit);
    }

    [Fact]
    public void Pictures_Download_Once_Into_The_Cache_And_A_Failed_Address_Is_Not_Asked_Again()
    {
        // A new Guid in the query makes the address differ on each run, so no cached file can
        // answer it.
        string lost = "http://playboxer.talrelor.example:3901/image/7?lost=" + Guid.NewGuid().ToString("N");
        // Iron and Sugar both get this address as their picture.
        Restart_Server(Game.Players.Replace("\"Iron\",", "\"Iron\", \"Image_Url\": \"" + lost + "\",").Replace("\"Sugar\",", "\"Sugar\", \"Image_Url\": \"" + lost + "\","));
        Title();
        // Sugar's picture fails: the default shows.
        Host.Click("Play_Button");
        Host.Run(1.5f);
        GameObject sugar = Cells<TBattle_Index_CellView>().First(c => Cell_Text(c, "NickName_Text") == "Sugar");
        // Sugar's failed download leaves the default profile picture, while the flag sprite still
        // loads.
        Assert.Equal("image/default_profile", sugar.transform.GetComponentsInChildren<TProFile_Image>()[0].GetComponent<Image>().sprite.name);
        Assert.Equal("flags/jp", sugar.transform.GetComponentsInChildren<TFlag_Image>()[0].GetComponent<Image>().sprite.name);
        Host.Click("Battle_Plane/Back_Button");

        // The owner's upload makes the address answer, yet Iron's row does not ask it again.
        Texture2D picture = new Texture2D(3, 2, TextureFormat.ARGB32, false);
        TClient.Instance.Req_Update_ProFile("Champ", 0, picture.EncodeToPNG());
        Host.Run(0.3f);
        Host.Click("LeaderBoard_Button");
        Host.Run(1.5f);
        GameObject iron = Cells<TLeaderBoard_Index_CellView>().First(c => Cell_Text(c, "NickName_Text") == "Iron");
        Assert.Equal("image/default_profile", iron.transform.GetComponentsInChildren<TProFile_Image>()[0].GetComponent<Image>().sprite.name);
        Host.Key(KeyCode.Escape);
        Host.Step(0.1f);

        // The owner's own picture is downloaded, scaled to 100x100 and kept as PNG.
        Host.Click("Options_Button");
        Host.Run(0.5f);
        Texture2D shown = Get<Image>("Options_Plane/ProFile_Image").sprite.texture;
        Assert.Equal((100, 100), (shown.width, shown.height));
        // The cache file is named by the MD5 hash of the picture address, under the user folder of
        // the temporary cache path.
        string cached = Application.temporaryCachePath + "/user/" + THelper.MD5Hash(TUsers.Instance.Owner.Image_Url);
        Texture2D file = new Texture2D(2, 2, TextureFormat.ARGB32, false);
        Assert.True(file.LoadImage(File.ReadAllBytes(cached)));
        // The first four bytes are the PNG signature, which shows the file is kept as PNG.
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(cached).Take(4));
        Assert.Equal(100, file.width);

        // Next time it is read from the cache file.
        File.WriteAllBytes(cached, new Texture2D(7, 7, TextureFormat.ARGB32, false).EncodeToPNG());
        Host.Click("Options_Plane/Back_Button");
        Host.Click("Play_Button");
        Host.Run(1f);
        GameObject title = Cells<TBattle_Title_CellView>().Single();
        Assert.Equal(7, title.transform.GetComponentsInChildren<TProFile_Image>()[0].GetComponent<Image>().sprite.texture.width);

        // A picture still coming when another is asked for does not replace the one asked for last.
        TProFile_Image reused = title.transform.GetComponentsInChildren<TProFile_Image>()[0];
        // A download is started for another address; the owner's address is asked for one step
        // later.
        reused.Show(TUsers.Instance.Owner.Image_Url + "&next=1");
        Host.Step(0.1f);
        reused.Show(TUsers.Instance.Owner.Image_Url);
        Host.Run(0.5f);
        // The width of 7 from the cache remains, so the earlier request did not replace the
        // picture asked for last.
        Assert.Equal(7, reused.GetComponent<Image>().sprite.texture.width);
    }
}
