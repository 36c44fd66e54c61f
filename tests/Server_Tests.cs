/*
 * Drives client requests end to end against a test server, which each test starts from the players
 * JSON in Game and stops in Dispose. A request is sent, frames are stepped until the matching
 * event arrives, and the client's shared state is then checked. Game.Fresh runs first, so session
 * and users start empty.
 */
using System;
using Engine;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using Xunit;
using IDs = TEventArgs.IDs;

/// <summary>The client requests that no screen test reaches, as the game joins them: Req_ → WWW → server stand-in → OnRcv_Cmd → handler → event.</summary>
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

        // Req_Update_Login clears the session at once, so Is_Login stays false until the reply
        // sets a new session id, different from the first.
        TClient.Instance.Req_Update_Login();
        Assert.False(TSend_Cmd.Is_Login());
        Assert.NotNull(Game.Wait(IDs.Ret_Update_Login));
        Assert.True(TSend_Cmd.Is_Login());
        Assert.NotEqual(first, TSend_Cmd.Session_Id);
        Assert.Equal(7, TUsers.Instance.Owner.Id);
    }

    [Fact]
    public void User_Data_Of_An_Unknown_Id_Is_Requested_And_Filled()
    {
        Game.Login();
        Assert.Null(TUsers.Instance.Get(0));
        // An unknown id returns a placeholder user with Flag -1 straight away; the reply later
        // fills that same object and sets Flag 1.
        TUser user = TUsers.Instance.Get(2);
        Assert.Equal(-1, user.Flag);

        TEventArgs e = Game.Wait(IDs.Ret_User_Data, x => x.Get<int>("UId") == 2);
        Assert.NotNull(e);
        Assert.Same(user, e.Get<TUser>("Data"));
        Assert.Equal((1, "Sugar", "jp"), (user.Flag, user.NickName, user.Country));
    }

    [Fact]
    public void A_Reply_Without_Cmd_Opens_The_Connect_Fault_Window()
    {
        new GameObject("Canvas");
        Game.Login();
        // Spending more points than the owner has gets a reply without Cmd.
        TLevel_Client.Instance.Req_Update_Point(1, 60, 0, 0, 0, 0, 0);
        Host.Run(0.2f);
        GameObject window = Host.Find("Discount_Window");
        Assert.True(window.activeInHierarchy);
        Assert.Equal("Connect Fault!!!", Host.Find("Message_Text").GetComponent<UnityEngine.UI.Text>().text);
    }
}
