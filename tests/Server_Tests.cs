using System;
using System.Linq;
using Engine;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using Xunit;
using IDs = TEventArgs.IDs;

/// <summary>Each client request as the game joins it: Req_ → WWW → server stand-in → OnRcv_Cmd → handler → event.</summary>
public class Server_Tests : IDisposable
{
    readonly WebApplication FServer;

    public Server_Tests()
    {
        Game.Fresh();
        FServer = Game.Server();
    }

    public void Dispose() { Game.Stop(FServer); }

    [Fact]
    public void Guest_Login_Then_Update_Login_After_The_Session_Is_Cleared()
    {
        TClient.Instance.Req_Login();
        Assert.NotNull(Game.Wait(IDs.Ret_Login));
        Assert.True(TSend_Cmd.Is_Login());
        Assert.Equal((7, "Champ", "tw"), (TUsers.Instance.Owner.Id, TUsers.Instance.Owner.NickName, TUsers.Instance.Owner.Country));
        string first = TSend_Cmd.Session_Id;

        TClient.Instance.Req_Update_Login();
        Assert.False(TSend_Cmd.Is_Login());
        Assert.NotNull(Game.Wait(IDs.Ret_Update_Login));
        Assert.True(TSend_Cmd.Is_Login());
        Assert.NotEqual(first, TSend_Cmd.Session_Id);
        Assert.Equal(7, TUsers.Instance.Owner.Id);

        // Another device is a new player, with no fighter yet.
        Environment.SetEnvironmentVariable("DEVICE_ID", "dev-new");
        Assert.Equal((10, "Guest10"), (Game.Login().Id, TUsers.Instance.Owner.NickName));
        TLevel_Client.Instance.Req_Level_Data();
        Assert.NotNull(Game.Wait(IDs.Ret_Level_Data));
        Assert.Equal((-1, 0), (GameData.Instance.Body_Type, GameData.Instance.Point));
    }

    [Fact]
    public void User_Data_Of_An_Unknown_Id_Is_Requested_And_Filled()
    {
        Game.Login();
        TUser user = TUsers.Instance.Get(2);
        Assert.Equal(-1, user.Flag);

        TEventArgs e = Game.Wait(IDs.Ret_User_Data, x => x.Get<int>("UId") == 2);
        Assert.NotNull(e);
        Assert.Same(user, e.Get<TUser>("Data"));
        Assert.Equal((1, "Sugar", "jp"), (user.Flag, user.NickName, user.Country));
    }

    [Fact]
    public void Title_Data_Counts_The_Owners_Enemies()
    {
        Game.Login();
        TTitle_Client.Instance.Req_Title_Data();
        Assert.NotNull(Game.Wait(IDs.Ret_Title_Data));
        Assert.Equal(2, TTitle_Client.Instance.Enemy_CC);
    }

    [Fact]
    public void Level_Data_Fills_GameData()
    {
        Game.Login();
        TLevel_Client.Instance.Req_Level_Data();
        Assert.NotNull(Game.Wait(IDs.Ret_Level_Data));
        GameData g = GameData.Instance;
        Assert.Equal((1, 2, 1, 3, 4, 1, 10, 18), (g.Level, g.Win, g.Lost, g.Times, g.Point, g.Body_Type, g.Strength_Point, g.Level_Point));
    }

    [Fact]
    public void Point_Update_Takes_The_Spent_Points_From_Point()
    {
        Game.Login();
        TLevel_Client.Instance.Req_Update_Point(0, 13, 0, 1, 0, 0, 99);
        Assert.NotNull(Game.Wait(IDs.Ret_Update_Point));
        GameData g = GameData.Instance;
        Assert.Equal((0, 0, 13, 1), (g.Point, g.Body_Type, g.Strength_Point, g.Physical_Point));
    }

    [Fact]
    public void Add_Point_Grants_Points()
    {
        Game.Login();
        TLevel_Client.Instance.Req_Add_Point();
        TEventArgs e = Game.Wait(IDs.Ret_Add_Point);
        Assert.Equal(3, e.Get<int>("Add_Point"));
        Assert.Equal(7, GameData.Instance.Point);
    }

    [Fact]
    public void LeaderBoard_Totals_Then_A_Row_By_Rank()
    {
        Game.Login();
        TLeaderBoard_Datas.Instance.Update_DateTime = "older";
        TLeaderBoard_Datas.Instance.Total_CC = 5;
        TLeaderBoard_Datas.Instance.Get_By_Rank(3);

        TLeaderBoard_Client.Instance.Req_LeaderBoard_Datas();
        Assert.NotNull(Game.Wait(IDs.Ret_LeaderBoard_Datas));
        Assert.Equal(3, TLeaderBoard_Datas.Instance.Total_CC);
        Assert.Equal(0, TLeaderBoard_Datas.Instance.Count);
        Assert.Equal((3, 1, 2), (TUsers.Instance.Owner_Rank, TUsers.Instance.Owner_Level, TUsers.Instance.Owner_Win));

        TLeaderBoard_Data first = TLeaderBoard_Datas.Instance.Get_By_Rank(1);
        TLeaderBoard_Client.Instance.Req_LeaderBoard_Data(first);
        Assert.Equal(1, Game.Wait(IDs.Ret_LeaderBoard_Data).Get<int>("Rank"));
        Assert.Equal((1, 1, 4, 9), (first.Flag, first.UId, first.Level, first.Win));

        // The same board time keeps the rows.
        TLeaderBoard_Client.Instance.Req_LeaderBoard_Datas();
        Assert.NotNull(Game.Wait(IDs.Ret_LeaderBoard_Datas));
        Assert.Same(first, TLeaderBoard_Datas.Instance.Get_By_Rank(1));
    }

    [Fact]
    public void Opponent_Lists_Then_A_Row()
    {
        Game.Login();
        TBattle_Client.Instance.Req_Battle_Datas();
        Assert.NotNull(Game.Wait(IDs.Ret_Battle_Datas));
        Assert.Equal(new[] { 2, 9, 1 }, Enumerable.Range(0, TBattle_Datas.Instance.Count).Select(i => TBattle_Datas.Instance.Get_By_Idx(i).UId));

        TBattle_Client.Instance.Req_Battle_Data(1);
        Assert.Equal(1, Game.Wait(IDs.Ret_Battle_Data).Get<int>("UId"));
        TBattle_Data row = TBattle_Datas.Instance.Get_By_UId(1);
        Assert.Equal((1, 4, 9, 12, 4), (row.Flag, row.Level, row.Win, row.Times, row.Winner_Point));

        TBattle_Client.Instance.Req_Enemy_Datas();
        Assert.NotNull(Game.Wait(IDs.Ret_Enemy_Datas));
        Assert.Equal(new[] { 1, 2 }, Enumerable.Range(0, TBattle_Datas.Instance.Count).Select(i => TBattle_Datas.Instance.Get_By_Idx(i).UId));
    }

    [Fact]
    public void Challenge_Data_Then_A_Win_And_A_Loss()
    {
        Game.Login();
        TBattle_Client.Instance.Req_Challenge_Data(0);
        Assert.NotNull(Game.Wait(IDs.Ret_Challenge_Data));
        GameData g = GameData.Instance;
        Assert.Equal((2, 2, 1, 35, 2), (g.Enemy_UId, g.Enemy_Level, g.Enemy_Body_Type, g.Enemy_Speed_Point, g.Winner_Point));
        Assert.Equal((1, 1, 10), (g.Level, g.Body_Type, g.Strength_Point));
        Assert.Equal((1, "Sugar"), (TUsers.Instance.Get(2).Flag, TUsers.Instance.Get(2).NickName));

        // 18 + 2 points reach (1 + 1) * 10.
        TBattle_Client.Instance.Req_Update_Challenge(7);
        Assert.NotNull(Game.Wait(IDs.Ret_Update_Challenge));
        Assert.Equal((true, 2), (g.Level_Up, g.Level));

        TBattle_Client.Instance.Req_Challenge_Data(9);
        Assert.NotNull(Game.Wait(IDs.Ret_Challenge_Data));
        TBattle_Client.Instance.Req_Update_Challenge(9);
        Assert.NotNull(Game.Wait(IDs.Ret_Update_Challenge));
        Assert.Equal((false, 2), (g.Level_Up, g.Level));
        TBattle_Client.Instance.Req_Enemy_Datas();
        Assert.NotNull(Game.Wait(IDs.Ret_Enemy_Datas));
        Assert.NotNull(TBattle_Datas.Instance.Get_By_UId(9));
        TLevel_Client.Instance.Req_Level_Data();
        Assert.NotNull(Game.Wait(IDs.Ret_Level_Data));
        Assert.Equal((3, 2, 5), (g.Win, g.Lost, g.Times));
    }

    [Fact]
    public void Profile_Update_Keeps_The_Nickname_And_Serves_The_Picture()
    {
        TUser owner = Game.Login();
        TClient.Instance.Req_Update_ProFile("Slugger", 0, null);
        Assert.Equal(7, Game.Wait(IDs.Ret_Update_ProFile).Get<int>("UId"));
        Assert.Equal("Slugger", owner.NickName);

        Texture2D picture = new Texture2D(3, 2, TextureFormat.ARGB32, false);
        picture.SetPixel(1, 1, Color.red);
        byte[] bytes = picture.EncodeToPNG();
        TClient.Instance.Req_Update_ProFile("Slugger", 0, bytes);
        Assert.NotNull(Game.Wait(IDs.Ret_Update_ProFile));
        Assert.StartsWith("http://playboxer.talrelor.example:3901/image/7", owner.Image_Url);
        WWW www = new WWW(owner.Image_Url);
        Assert.Null(www.error);
        Assert.Equal(bytes, www.bytes);

        TUsers.Instance.Clear();
        TUser again = TUsers.Instance.Get(7);
        Assert.NotNull(Game.Wait(IDs.Ret_User_Data));
        Assert.Equal("Slugger", again.NickName);
    }

    [Fact]
    public void A_Failed_Request_Opens_The_Connect_Fault_Window()
    {
        new GameObject("Canvas");
        Game.Login();
        // Spending more points than the owner has gets a reply without Cmd.
        TLevel_Client.Instance.Req_Update_Point(1, 60, 0, 0, 0, 0, 0);
        Host.Run(0.2f);
        GameObject window = Host.Find("Discount_Window");
        Assert.True(window.activeInHierarchy);
        Assert.Equal("Connect Fault!!!", Host.Find("Message_Text").GetComponent<UnityEngine.UI.Text>().text);

        window.SetActive(false);
        Game.Stop(FServer);
        TTitle_Client.Instance.Req_Title_Data();
        Host.Run(0.2f);
        Assert.True(window.activeInHierarchy);
    }
}
