using System;
using System.Linq;
using Engine;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game;

/// <summary>The fight scene, reached as the game reaches it, with the server stand-in running.</summary>
public class Fight_Tests : IDisposable
{
    /// <summary>
    /// Stays null when a test starts no server, and Dispose then skips the stop.
    /// </summary>
    WebApplication FServer;

    public Fight_Tests() { Fresh(); }

    public void Dispose() { if (FServer != null) Game.Stop(FServer); }

    /// <summary>
    /// Writes the six stat members with one value; Stats(40) sets each to 40, and the fighters'
    /// rates checked later follow from these.
    /// </summary>
    static string Stats(int v)
    {
        return string.Format("\"Strength_Point\": {0}, \"Speed_Point\": {0}, \"Physical_Point\": {0}, \"Agility_Point\": {0}, \"Force_Point\": {0}, \"Awake_Point\": {0}", v);
    }

    /// <summary>Champ (level 1, one point from level 2) against Rival (id 5, level 3) and Near (id 8, level 2).</summary>
    void Start_Server(int own, int rival)
    {
        // Champ's Level_Point of 19 is one short of the server's level-up mark (Level+1)*10 = 20.
        // A win over Rival earns max(0, 3 - 1 + 1) = 3 points, so 22 lifts Champ to level 2 and
        // stops there, below 30.
        FServer = Server("{ \"Players\": ["
            + "{ \"Id\": 7, \"Device_Id\": \"dev-7\", \"NickName\": \"Champ\", \"Country\": \"tw\", \"Level\": 1, \"Level_Point\": 19, \"Body_Type\": 1, " + Stats(own) + " },"
            + "{ \"Id\": 5, \"NickName\": \"Rival\", \"Country\": \"us\", \"Level\": 3, \"Body_Type\": 0, " + Stats(rival) + " },"
            + "{ \"Id\": 8, \"NickName\": \"Near\", \"Country\": \"jp\", \"Level\": 2, \"Body_Type\": 1, " + Stats(0) + " } ] }");
    }

    /// <summary>Loads the fight against Rival without a login, as after a restart, and waits for the VS panel to end.</summary>
    void Fight(int own, int rival)
    {
        Start_Server(own, rival);
        // Enemy_UId picks Rival; the scene is loaded with no login first, and the first test
        // expects it to log in by itself.
        GameData.Instance.Enemy_UId = 5;
        Host.Load_Scene("PlayBoxer");
        // 3.5 s outlasts the VS panel, which the first test finds still up at 0.5 s and gone 3 s
        // later.
        Host.Run(3.5f);
    }

    /// <summary>
    /// The player's fighter is side 1 and the computer's side 0, matching TPlayer1_Bar and
    /// TPlayer0_Bar.
    /// </summary>
    static TBoxer_Fighter Me { get { return TPlayBoxer_Manger.Instance.Boxer_Fighter1; } }
    static TBoxer_Fighter Foe { get { return TPlayBoxer_Manger.Instance.Boxer_Fighter0; } }

    static void Punch_Until(Func<bool> done)
    {
        // 300 tries at 0.4 s cap the loop at 120 simulated seconds; the assertion after it fails
        // the test if the condition never came.
        for (int i = 0; i < 300 && !done(); i++)
        {
            Host.Press("Hook_Left_Button");
            Host.Run(0.4f);
        }
        Assert.True(done());
    }

    static void Wait_Until(Func<bool> done, float seconds)
    {
        for (float t = 0; t < seconds && !done(); t += 0.1f) Host.Run(0.1f);
        Assert.True(done());
    }

    static void Mash_Until(Func<bool> done)
    {
        for (int i = 0; i < 300 && !done(); i++)
        {
            // Alternates mouse down and up frame by frame, one click per two frames; the release
            // after the loop leaves the button up for what follows.
            Host.Mouse(i % 2 == 0);
            Host.Step(1f / 30f);
        }
        Host.Mouse(false);
        Assert.True(done());
    }

    static string Countdown() { return Get<Image>("Countdown_Image").sprite.name; }

    [Fact]
    public void Fight_Start_Makes_Both_Fighters_From_The_Challenge_And_Starts_After_The_VS_Panel()
    {
        Start_Server(40, 60);
        GameData.Instance.Enemy_UId = 5;
        Host.Load_Scene("PlayBoxer");
        Host.Run(0.5f);
        Assert.True(TSend_Cmd.Is_Login());
        Assert.Equal((0, 1), (Foe.Body_Type, Me.Body_Type));
        Assert.Equal(("fight/gloves0", "fight/gloves1"), (Get<Image>("Player0_Bar/Gloves_Image").sprite.name, Get<Image>("Player1_Bar/Gloves_Image").sprite.name));
        // Rival's stats of 60 and Champ's of 40 are expected as rates of 0.6 and 0.4, a hundredth
        // of the stat.
        Assert.Equal((0.6f, 0.6f, 0.6f, 0.6f, 0.6f, 0.6f), (Foe.HPoint_Rate, Foe.PPoint_Rate, Foe.Restore_Rate, Foe.Punch_Rate, Foe.Speed_Rate, Foe.Continue_Rate));
        Assert.Equal((0.4f, 0.4f), (Me.HPoint_Rate, Me.Punch_Rate));
        // The player's bar starts with HP at the fighter's total and stamina total equal to the
        // fighter's.
        Assert.Equal((Me.Total_HPoint, (float)Me.Total_PPoint), (TPlayer1_Bar.Instance.HPoint, TPlayer1_Bar.Instance.Total_PPoint));
        Assert.Equal(Foe.Total_HPoint, TPlayer0_Bar.Instance.Total_HPoint);
        Assert.True(Shown("VS_Plane"));
        Assert.Equal(("Rival", "<size='32'>Lv</size>3", "flags/us"), (Text("NickName_Text1"), Text("Level_Text1"), Get<Image>("Flag_Image1").sprite.name));
        Assert.Equal("Champ", Text("NickName_Text0"));
        Assert.Contains("ad banner shown", Host.Log);
        Assert.False(Shown("Button_Groups"));
        Assert.True(Foe.Idle_Flag);

        Host.Run(3f);
        Assert.False(Shown("VS_Plane"));
        Assert.True(Shown("Button_Groups"));
        Assert.False(Foe.Idle_Flag || Me.Idle_Flag);
    }

    [Fact]
    public void Punches_Cost_Stamina_Land_By_The_Table_And_Moves_Stay_In_Range()
    {
        Fight(100, 50);
        float pp = TPlayer1_Bar.Instance.PPoint, hp = TPlayer0_Bar.Instance.HPoint;
        float cost = Me.Hook_Left_PPoint, damage = TPlayBoxer_Manger.Instance.Get_Hurt_Point(Me, TBoxer_Fighter.TAnime_Status.hook_left, Foe);
        Assert.Equal(150f, damage);
        Host.Press("Hook_Left_Button");
        // Two frames let the press take effect; the stamina check then allows up to 10 points of
        // refill on top of the hook's cost.
        Host.Step(1f / 30f);
        Host.Step(1f / 30f);
        Assert.Equal(TBoxer_Fighter.TAnime_Status.hook_left, Me.Current_Status);
        Assert.InRange(TPlayer1_Bar.Instance.PPoint, pp - cost, pp - cost + 10f);
        Host.Run(0.3f);
        Assert.True(TPlayer0_Bar.Instance.HPoint == hp - damage || Foe.Is_Guard);
        Assert.Contains(Host.Objects(), g => g.name == "Hit_Particle(Clone)");

        // Moves step within -1..1, each at a stamina cost. From the side a jab misses, which counts half a hurt.
        for (int i = 0; i < 2; i++)
        {
            pp = TPlayer1_Bar.Instance.PPoint;
            Host.Press("Move_Left_Button");
            // A 0.001 s step registers the press with next to no refill; the 0.3 s step after the
            // release lets the move end.
            Host.Step(0.001f);
            Host.Release("Move_Left_Button");
            // The first press moves from 0 to -1 at Move_PPoint; the second, already at -1, moves
            // nowhere and costs nothing.
            Assert.Equal(pp - (i == 0 ? Me.Move_PPoint : 0f), TPlayer1_Bar.Instance.PPoint, 0);
            Host.Step(0.3f);
        }
        Assert.Equal(-1, Me.Move_Step);
        hp = TPlayer0_Bar.Instance.HPoint;
        float hurt = Foe.Hurt_Times;
        Host.Press("Jab_Button");
        Host.Run(0.4f);
        Assert.Equal((hp, hurt + 0.5f), (TPlayer0_Bar.Instance.HPoint, Foe.Hurt_Times));

        // The computer follows the player's step by itself; the stamina bar refills over the restore time.
        Wait_Until(() => Foe.Move_Step == -1, 8f);
        // One step to the computer's side, a left hook lands and a right hook misses.
        Host.Press("Move_Right_Button");
        Host.Step(0.001f);
        Host.Release("Move_Right_Button");
        Host.Step(0.2f);
        // After stepping back to 0, the player stands one step right of the computer, which is not
        // guarding.
        Assert.Equal((0, -1, false), (Me.Move_Step, Foe.Move_Step, Foe.Is_Guard));
        TPlayBoxer_Manger manager = TPlayBoxer_Manger.Instance;
        Assert.Equal((Me.Hook_Left_HPoint, 0f), (manager.Get_Hurt_Point(Me, TBoxer_Fighter.TAnime_Status.hook_left, Foe), manager.Get_Hurt_Point(Me, TBoxer_Fighter.TAnime_Status.hook_right, Foe)));
        Host.Run(11f);
        Assert.Equal(TPlayer1_Bar.Instance.Total_PPoint, TPlayer1_Bar.Instance.PPoint);

        // Hit twice in a row, the computer guards against the next swing by itself.
        Punch_Until(() => Foe.Is_Guard);
    }

    [Fact]
    public void The_Computer_Punches_By_Itself_And_A_Guard_Blocks_But_Drains_HP_To_10()
    {
        // With the player's stats at 0 against 100, the computer is expected to win.
        Fight(0, 100);
        Wait_Until(() => Foe.Current_Status == TBoxer_Fighter.TAnime_Status.hook_left || Foe.Current_Status == TBoxer_Fighter.TAnime_Status.hook_right
            || Foe.Current_Status == TBoxer_Fighter.TAnime_Status.jab || Foe.Current_Status == TBoxer_Fighter.TAnime_Status.uppercut, 5f);
        float hp = TPlayer1_Bar.Instance.HPoint;
        Host.Press("Guard_Button");
        Host.Run(0.6f);
        Assert.True(Me.Is_Guard);
        Assert.InRange(TPlayer1_Bar.Instance.HPoint, hp - 10f, hp);
        // 40 s of guarding wears HP down to 10 and no lower.
        Host.Run(40f);
        Assert.Equal(10f, TPlayer1_Bar.Instance.HPoint);

        Host.Release("Guard_Button");
        Wait_Until(() => Shown("KO_Plane"), 20f);
    }

    [Fact]
    public void A_Knockdown_Counts_And_Mashing_Gets_The_Player_Back_Up()
    {
        Fight(0, 100);
        Wait_Until(() => Me.Current_Status == TBoxer_Fighter.TAnime_Status.ko, 30f);
        Assert.False(Shown("Button_Groups"));
        Wait_Until(() => Shown("KO_Plane"), 3f);
        // While the player is down, Fighter_Object is hidden and only side 1's charging image is
        // shown.
        Assert.False(Shown("Fighter_Object"));
        Assert.True(Shown("Charging_Button_Image1"));
        Assert.False(Shown("Charging_Button_Image0"));

        Mash_Until(() => Countdown() == "ko/prepare_to_fight");
        Assert.Contains("sound sound/prepare_to_fight", Host.Log);
        Host.Run(2.1f);
        Assert.False(Shown("KO_Plane"));
        Assert.True(Shown("Button_Groups") && Shown("Fighter_Object"));
        // Getting up counts one knockdown and restores HP to within 1 of at least three quarters
        // of the total, and stamina to at least half.
        Assert.Equal(1, Me.Punch_Down_Time);
        Assert.InRange(TPlayer1_Bar.Instance.HPoint, Me.Total_HPoint * 0.75f - 1, Me.Total_HPoint);
        Assert.True(TPlayer1_Bar.Instance.PPoint >= TPlayer1_Bar.Instance.Total_PPoint * 0.5f);

        // Down again and not getting up: counted out, the opponent wins; Cancel goes to the title.
        Wait_Until(() => Shown("KO_Plane"), 40f);
        Host.Run(10.5f);
        Assert.Equal(("The winner is <color=white>Rival</color>!!", "No Points."), (Text("Info_Text0"), Text("Info_Text1")));
        Assert.True(Shown("Retry_Button") && Shown("Cancel_Button"));
        Host.Click("KO_Plane/Cancel_Button");
        Assert.Contains("ad interstitial", Host.Log);
        // The curtain still shows PlayBoxer after 4.5 s and Title by 6 s.
        Host.Run(4.5f);
        Assert.Equal("PlayBoxer", Host.Scene_Name);
        Host.Run(1.5f);
        Assert.Equal("Title", Host.Scene_Name);
        Host.Run(0.5f);
        // The server added Rival to Champ's enemies on the loss, so Title_Data's Enemy_CC of 1
        // appears here.
        Assert.Equal("1", Text("Enemy_Message_Text"));
    }

    [Fact]
    public void Counted_Out_Opponent_Gives_The_Win_Points_A_Level_Up_An_Ad_And_A_New_Opponent()
    {
        Fight(100, 0);
        // The computer's fighter mashes by itself and gets back up.
        Punch_Until(() => Shown("KO_Plane"));
        Assert.True(Shown("Charging_Button_Image0"));
        Wait_Until(() => !Shown("KO_Plane"), 6f);
        Assert.Equal(1, Foe.Punch_Down_Time);

        // With no strength left to mash, it is counted out.
        Foe.Continue_Point = 0;
        Punch_Until(() => Shown("KO_Plane"));
        Host.Run(10.2f);
        Assert.True(Shown("Winner_Plane"));
        // 3pt is the server's Winner_Point against Rival, traced at Start_Server.
        Assert.Equal(("The winner is <color=white>Champ</color>!!", "Get <color=yellow>3</color>pt!!"), (Text("Info_Text0"), Text("Info_Text1")));
        Assert.Equal((2, true), (GameData.Instance.Level, GameData.Instance.Level_Up));
        // The Level_Up panel waits about 4 s behind the winner panel, and the full-screen ad a
        // further 6.2 s.
        Assert.False(Shown("Level_Up_Plane"));
        Host.Run(4f);
        Assert.True(Shown("Level_Up_Plane"));
        Assert.Equal("Congratulations to Level 2!!!", Text("Level_Up_Plane/Info_Text"));

        Assert.DoesNotContain("ad interstitial", Host.Log);
        Host.Run(6.2f);
        Assert.Contains("ad interstitial", Host.Log);
        Host.Click("KO_Plane/Retry_Button");
        Host.Run(5.5f);
        Assert.NotNull(TPlayBoxer_Manger.Instance);
        Host.Run(0.5f);
        // After the win Champ is level 2, so the server's Opponents order puts Near, at distance
        // 0, ahead of Rival, at distance 1, and Near is the expected new opponent.
        Assert.Equal(8, GameData.Instance.Enemy_UId);
        Assert.Equal("Near", Text("NickName_Text1"));
    }

    [Fact]
    public void Giving_Up_Pauses_The_Fight_And_Cancel_Returns_To_The_Title_Without_A_New_Login()
    {
        Fresh();
        Start_Server(50, 50);
        Title();
        // Session and Send_Cmd object are kept to show later that leaving the fight neither logs
        // in again nor makes a new sender.
        string session = TSend_Cmd.Session_Id;
        GameObject sender = Host.Find("Send_Cmd");
        GameData.Instance.Enemy_UId = 5;
        TCurtainScript.Instance.GoToScene("PlayBoxer", Vector2.zero);
        Host.Run(4.5f);
        Assert.Equal("PlayBoxer", Host.Scene_Name);

        // Escape opens Giveup_Plane and hides the fight; Retry closes it and brings the fight
        // back.
        Host.Key(KeyCode.Escape);
        Host.Step(1f / 30f);
        Assert.True(Shown("Giveup_Plane"));
        Assert.False(Shown("Fighter_Plane") || Shown("Fighter_Object"));
        Host.Click("Giveup_Plane/Retry_Button");
        Assert.True(Shown("Fighter_Plane") && Shown("Fighter_Object"));
        Assert.False(Shown("Giveup_Plane"));

        Host.Key(KeyCode.Escape);
        Host.Step(1f / 30f);
        Host.Click("Giveup_Plane/Cancel_Button");
        // Right after Cancel, Retry is expected to be disabled while the scene change runs.
        Assert.False(Get<Button>("Giveup_Plane/Retry_Button").interactable);
        Host.Run(1f);
        Assert.Equal("Title", Host.Scene_Name);
        Assert.True(Shown("Logo_Plane"));
        Assert.Equal(session, TSend_Cmd.Session_Id);
        Assert.Same(sender, Host.Find("Send_Cmd"));

        // A panel switch on the title hides the banner the fight showed.
        Host.Click("Options_Button");
        Assert.Equal("ad banner hidden", Host.Log.Last(l => l.StartsWith("ad banner")));
    }

    [Fact]
    public void The_Curtain_Changes_Scene_Once_And_Goes_Back_To_The_Scene_It_Left()
    {
        Fight(50, 50);
        GameObject music = Host.Find("MusicManager");
        TCurtainScript.Instance.GoToScene("Title", Vector2.zero);
        // A second GoToScene during a change is ignored: the scene ends on Title, not ExitGame,
        // and MusicManager is the same object.
        TCurtainScript.Instance.GoToScene("ExitGame", Vector2.zero);
        Host.Run(1f);
        Assert.Equal("Title", Host.Scene_Name);
        Assert.Same(music, Host.Find("MusicManager"));

        TCurtainScript.Instance.GoToPrvScene(Vector2.zero);
        Host.Run(1f);
        Assert.Equal("PlayBoxer", Host.Scene_Name);
    }

    [Fact]
    public void A_Full_Screen_Ad_Is_Asked_For_At_Most_Once_A_Minute_Unless_At_Once()
    {
        // 1000 s go on the clock before the first request; the second call right after it is held
        // back, ShowBanner(true) is not, and after 61 s another plain request goes through.
        Host.Step(1000f);
        THelper.ShowBanner();
        THelper.ShowBanner();
        Assert.Single(Host.Log, "ad interstitial");
        THelper.ShowBanner(true);
        Assert.Equal(2, Host.Log.Count(l => l == "ad interstitial"));
        Host.Step(61f);
        THelper.ShowBanner();
        Assert.Equal(3, Host.Log.Count(l => l == "ad interstitial"));
    }
}
