/*
 * Client side of the leaderboard service: builds request commands, sends them through TSend_Cmd,
 * and turns the JSON replies into updates to TLeaderBoard_Datas and TUsers plus a TEventArgs for
 * the UI. The singleton constructor registers OnCmdEvent for Cmd_Id, so replies reach this class
 * only after Instance has been read once. Req_LeaderBoard_Datas fetches the board size and the
 * owner's standing, and Req_LeaderBoard_Data then fetches one row by rank.
 */
using UnityEngine;

public class TLeaderBoard_Client
{
    /// <summary>
    /// Job ids pair each request with its reply; only the two TRet ids are handled in OnCmdEvent.
    /// </summary>
    public class Job_Ids
    {
        public const string TReq_LeaderBoard_Datas = "TReq_LeaderBoard_Datas";
        public const string TRet_LeaderBoard_Datas = "TRet_LeaderBoard_Datas";

        public const string TReq_LeaderBoard_Data = "TReq_LeaderBoard_Data";
        public const string TRet_LeaderBoard_Data = "TRet_LeaderBoard_Data";
    }

    public class TReq_LeaderBoard_Datas : TBase_Cmd
    {
        public TReq_LeaderBoard_Datas()
            : base(Cmd_Id, Job_Ids.TReq_LeaderBoard_Datas)
        {
        }
    }

    public class TRet_LeaderBoard_Datas : TBase_Cmd
    {
        /// <summary>
        /// Number of ranked entries; TLeaderBoard_Datas uses it as the upper bound for valid ranks.
        /// </summary>
        public int Total_CC;

        public int Owner_Rank;
        public int Owner_Level;
        public int Owner_Win;
        public int Owner_Times;
        public string Owner_Rank_Update_DateTime;

        public string LeaderBoard_Update_DateTime;

        public TRet_LeaderBoard_Datas()
            : base(Cmd_Id, Job_Ids.TRet_LeaderBoard_Datas)
        {
        }
    }

    public class TReq_LeaderBoard_Data : TBase_Cmd
    {
        /// <summary>
        /// 1-based rank of the row being asked for, taken from a row made by Get_By_Rank.
        /// </summary>
        public int Rank;

        public TReq_LeaderBoard_Data()
            : base(Cmd_Id, Job_Ids.TReq_LeaderBoard_Data)
        {
        }
    }

    public class TRet_LeaderBoard_Data : TBase_Cmd
    {
        public int Rank;

        public int UId;
        public int Level;
        public int Win;
        public int Times;
        public string Update_DateTime;

        public TRet_LeaderBoard_Data()
            : base(Cmd_Id, Job_Ids.TRet_LeaderBoard_Data)
        {
        }
    }

    public const string Cmd_Id = "TLeaderBoard_Service";

    private static TLeaderBoard_Client FInstance;

    public TLeaderBoard_Client()
    {
        TSend_Cmd.Add_OnCmdEvent(Cmd_Id, OnCmdEvent);
    }

    public static TLeaderBoard_Client Instance
    {
        get
        {
            if (FInstance == null)
            {
                FInstance = new TLeaderBoard_Client();
            }
            return FInstance;
        }
    }

    public TEventArgs OnCmdEvent(string _job_id, string _str)
    {
        TEventArgs _e = null;

        // Any other job id falls through and returns null.
        switch (_job_id)
        {
            case Job_Ids.TRet_LeaderBoard_Datas: _e = OnRet_LeaderBoard_Datas(_str); break;
            case Job_Ids.TRet_LeaderBoard_Data: _e = OnRet_LeaderBoard_Data(_str); break;
        }

        return _e;
    }

    #region TReq_LeaderBoard_Datas / TRet_LeaderBoard_Datas
    public void Req_LeaderBoard_Datas()
    {
        TReq_LeaderBoard_Datas _cmd = new TReq_LeaderBoard_Datas();

        TSend_Cmd.Send_Cmd(_cmd, null);
    }

    public TEventArgs OnRet_LeaderBoard_Datas(string _str)
    {
        TRet_LeaderBoard_Datas _ret = SimpleJson.SimpleJson.DeserializeObject<TRet_LeaderBoard_Datas>(_str);

        // Set before any row lookup so that Get_By_Rank accepts ranks up to the new count.
        TLeaderBoard_Datas.Instance.Total_CC = _ret.Total_CC;

        // A new board timestamp means the cached rows belong to an older board, so they are
        // dropped and re-requested as cells ask for them.
        if (TLeaderBoard_Datas.Instance.Update_DateTime != _ret.LeaderBoard_Update_DateTime)
        {
            TLeaderBoard_Datas.Instance.Update_DateTime = _ret.LeaderBoard_Update_DateTime;
            TLeaderBoard_Datas.Instance.Clear();
        }

        TUsers.Instance.Owner_Rank = _ret.Owner_Rank;
        TUsers.Instance.Owner_Level = _ret.Owner_Level;
        TUsers.Instance.Owner_Win = _ret.Owner_Win;
        TUsers.Instance.Owner_Times = _ret.Owner_Times;
        TUsers.Instance.Owner_Rank_Update_DateTime = _ret.Owner_Rank_Update_DateTime;

        TEventArgs _e = new TEventArgs(TEventArgs.IDs.Ret_LeaderBoard_Datas);

        return _e;
    }
    #endregion

    #region TReq_LeaderBoard_Data / TRet_LeaderBoard_Data
    public void Req_LeaderBoard_Data(TLeaderBoard_Data _data)
    {
        TReq_LeaderBoard_Data _cmd = new TReq_LeaderBoard_Data();

        _cmd.Rank = _data.Rank;

        TSend_Cmd.Send_Cmd(_cmd, null);
    }

    public TEventArgs OnRet_LeaderBoard_Data(string _str)
    {
        TRet_LeaderBoard_Data _ret = SimpleJson.SimpleJson.DeserializeObject<TRet_LeaderBoard_Data>(_str);

        // A reply that fails to deserialize produces no event.
        if (_ret == null)
        {
            return null;
        }

        // Null when the rank is outside 1..Total_CC, in which case no event is raised.
        TLeaderBoard_Data _user_data = TLeaderBoard_Datas.Instance.Decode_Data(_ret);

        if (_user_data != null)
        {
            TEventArgs _e = new TEventArgs(TEventArgs.IDs.Ret_LeaderBoard_Data);
            // Index cells compare this rank with their own row to decide whether to refresh.
            _e.Add("Rank", _ret.Rank);

            return _e;
        }

        return null;
    }
    #endregion
}
