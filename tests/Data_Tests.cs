/*
 * Checks the client's event queue and its cached lists of opponents, leaderboard rows and chat
 * pages by feeding them reply objects or setting counts by hand, then reading back sizes, indexes
 * and row flags; no server or scene runs, and the constructor's reset keeps one test's rows out of
 * the next.
 */
using System;
using System.Collections.Generic;
using Engine;
using Xunit;

// The engine stand-in and the game's singletons are static, so no test runs beside another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The event queue and the data caches that the screens read.</summary>
public class Data_Tests
{
    public Data_Tests()
    {
        Game.Fresh();
    }

    [Fact]
    public void Events_Queued_By_Handlers_Arrive_In_The_Same_Update()
    {
        List<TEventArgs.IDs> seen = new List<TEventArgs.IDs>();
        // The handler queues a second event while the first is being handled; a single Update is
        // expected to deliver both in order and leave the queue empty.
        TEventArgs.OnEventArgsHandler handler = e =>
        {
            seen.Add(e.ID);
            if (e.ID == TEventArgs.IDs.Ret_Login) TEventArgs.EventQueue.Enqueue(new TEventArgs(TEventArgs.IDs.Ret_Title_Data));
        };
        TEventArgs.OnEventArgs += handler;
        // OnEventArgs is static, so the finally block unsubscribes even after a failed assertion;
        // otherwise the handler would keep running in later tests.
        try
        {
            TEventArgs.EventQueue.Enqueue(new TEventArgs(TEventArgs.IDs.Ret_Login));
            TEventArgs.Update();
        }
        finally { TEventArgs.OnEventArgs -= handler; }

        Assert.Equal(new[] { TEventArgs.IDs.Ret_Login, TEventArgs.IDs.Ret_Title_Data }, seen);
        Assert.Empty(TEventArgs.EventQueue);
    }

    [Fact]
    public void Battle_Datas_Decode_Id_Lists_And_Rows()
    {
        // Ids 4, 9, 4, 2 give three rows: the repeated 4 is dropped, so index 2 holds 2 and index
        // 3 is past the end.
        TBattle_Datas.Instance.Decode_Data(new TBattle_Client.TRet_Battle_Datas { UId_ary = new[] { 4, 9, 4, 2 } });
        Assert.Equal(3, TBattle_Datas.Instance.Count);
        Assert.Equal(2, TBattle_Datas.Instance.Get_By_Idx(2).UId);
        Assert.Null(TBattle_Datas.Instance.Get_By_Idx(3));

        // A row reply for a listed id fills that row in place, sets its Flag to 1 and keeps it at
        // index 1.
        TBattle_Data row = TBattle_Datas.Instance.Decode_Data(new TBattle_Client.TRet_Battle_Data { UId = 9, Level = 5, Win = 3, Times = 8, Winner_Point = 2 });
        Assert.Same(TBattle_Datas.Instance.Get_By_UId(9), row);
        Assert.Equal((1, 5, 3, 8, 2), (row.Flag, row.Level, row.Win, row.Times, row.Winner_Point));
        Assert.Equal(1, TBattle_Datas.Instance.IndexOfData(row));

        // A new list replaces the old one, and a late row for an id that left it is dropped.
        TBattle_Datas.Instance.Decode_Data(new TBattle_Client.TRet_Enemy_Datas { UId_ary = new[] { 2 } });
        Assert.Null(TBattle_Datas.Instance.Decode_Data(new TBattle_Client.TRet_Battle_Data { UId = 9, Level = 6 }));
        // Id 2 has had no row reply, so its row in the new list is still unfilled with Flag 0.
        Assert.Equal(0, TBattle_Datas.Instance.Get_By_UId(2).Flag);

        TBattle_Datas.Instance.Decode_Data(new TBattle_Client.TRet_Enemy_Datas());
        Assert.Equal(0, TBattle_Datas.Instance.Count);
    }

    [Fact]
    public void LeaderBoard_Datas_Grow_Placeholders_Within_The_Board()
    {
        TLeaderBoard_Datas.Instance.Clear();
        TLeaderBoard_Datas.Instance.Total_CC = 6;

        // With Total_CC 6, asking for rank 5 adds placeholders for ranks 1 to 5 with Flag 0; ranks
        // 0 and 7 lie outside 1..6 and give null.
        TLeaderBoard_Data fifth = TLeaderBoard_Datas.Instance.Get_By_Rank(5);
        Assert.Equal(5, TLeaderBoard_Datas.Instance.Count);
        Assert.Equal((5, 0), (fifth.Rank, fifth.Flag));
        Assert.Equal(2, TLeaderBoard_Datas.Instance.Get_By_Rank(2).Rank);
        Assert.Null(TLeaderBoard_Datas.Instance.Get_By_Rank(0));
        Assert.Null(TLeaderBoard_Datas.Instance.Get_By_Rank(7));

        TLeaderBoard_Data row = TLeaderBoard_Datas.Instance.Decode_Data(new TLeaderBoard_Client.TRet_LeaderBoard_Data { Rank = 6, UId = 31, Level = 4 });
        Assert.Equal((6, 1, 31, 4), (row.Rank, row.Flag, row.UId, row.Level));
        Assert.Null(TLeaderBoard_Datas.Instance.Decode_Data(new TLeaderBoard_Client.TRet_LeaderBoard_Data { Rank = 9 }));
    }

    [Fact]
    public void User_Chat_Paging_Adds_Older_And_Newer_Indexes()
    {
        // From 25 messages, indexes 0 to 24, the first page back shows 14 to 24 and later pages
        // start at 3 and then 0, each 11 earlier, after which none is left.
        TUser user = new TUser { Id = 3, Total_CC = 25, New_CC = 4 };
        Assert.True(user.Disp_Prv());
        Assert.Equal(11, user.User_Chat_List.Count);
        Assert.Equal((14, 24), (user.User_Chat_List[0].Chat_Idx, user.User_Chat_List[10].Chat_Idx));

        Assert.True(user.Disp_Prv());
        Assert.Equal(3, user.User_Chat_List[0].Chat_Idx);
        Assert.True(user.Disp_Prv());
        Assert.Equal(0, user.User_Chat_List[0].Chat_Idx);
        Assert.False(user.Disp_Prv());

        // Three newer messages are appended as indexes 25 to 27 and New_CC is cleared, so a second
        // Disp_Next finds nothing.
        user.Total_CC = 28;
        Assert.True(user.Disp_Next());
        Assert.Equal(27, user.User_Chat_List[user.User_Chat_List.Count - 1].Chat_Idx);
        Assert.Equal(28, user.User_Chat_List.Count);
        Assert.Equal(0, user.New_CC);
        Assert.False(user.Disp_Next());

        Assert.Equal(3, user.Get_By_Idx(17).Slave_UId);
        Assert.Null(user.Get_By_Idx(28));

        // An empty list takes all four messages at once.
        TUser empty = new TUser { Total_CC = 4 };
        Assert.True(empty.Disp_Next());
        Assert.Equal(4, empty.User_Chat_List.Count);
    }
}
