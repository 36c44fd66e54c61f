/*
 * Exchanges level and stat-point messages with a command service and copies each reply into
 * GameData. Each Req_ method builds a request tagged with Cmd_Id and a job id and passes it to
 * TSend_Cmd. Replies for Cmd_Id come back through OnCmdEvent, which picks a handler by job id; the
 * handler deserializes the JSON text into the matching TRet_ class, and OnCmdEvent returns the
 * handler's TEventArgs. The handler is registered in the constructor, which runs on the first use
 * of Instance.
 */
using UnityEngine;
public class TLevel_Client {

    /// <summary>
    /// Job ids come in pairs: each TReq_ id is sent out, and the matching TRet_ id selects the
    /// reply handler in OnCmdEvent.
    /// </summary>
    public class Job_Ids
    {
        public const string TReq_Level_Data = "TReq_Level_Data";
        public const string TRet_Level_Data = "TRet_Level_Data";

        public const string TReq_Update_Point = "TReq_Update_Point";
        public const string TRet_Update_Point = "TRet_Update_Point";

        public const string TReq_Add_Point = "TReq_Add_Point";
        public const string TRet_Add_Point = "TRet_Add_Point";

    }

    public const string Cmd_Id = "TLevel_Service";


    #region Singleton
    private static TLevel_Client FInstance;
    public static TLevel_Client Instance
    {
        // Created lazily on first access; creating it is what registers OnCmdEvent for replies.
        get { if (FInstance == null) {FInstance = new TLevel_Client();} return FInstance; }
    }
    #endregion Singleton

    public TLevel_Client()
    {
        TSend_Cmd.Add_OnCmdEvent(Cmd_Id, OnCmdEvent);
    }

    /// <summary>
    /// Returns null for any job id other than the three TRet_ ids listed here.
    /// </summary>
    public TEventArgs OnCmdEvent(string _job_id, string _str)
    {
        TEventArgs Ret = null;

        switch (_job_id)
        {
            case Job_Ids.TRet_Level_Data: Ret = OnRet_Level_Data(_str); break;
            case Job_Ids.TRet_Update_Point: Ret = OnRet_Update_Point(_str); break;
            case Job_Ids.TRet_Add_Point: Ret = OnRet_Add_Point(_str); break;
        }

        return Ret;
    }

    public class TReq_Level_Data : TBase_Cmd
    {
        public TReq_Level_Data() : base(Cmd_Id, Job_Ids.TReq_Level_Data) { }
    }
    /// <summary>
    /// Field names must match the keys of the JSON reply, since SimpleJson fills public fields by
    /// name.
    /// </summary>
    public class TRet_Level_Data : TBase_Cmd
    {
        public int Level;
        public int Win;
        public int Lost;
        public int Times;

        public int Point;
        public int Body_Type;

        public int Strength_Point;
        public int Speed_Point;
        public int Physical_Point;
        public int Agility_Point;
        public int Force_Point;
        public int Awake_Point;

        public int Level_Point;
        public string Update_DateTime;

        public TRet_Level_Data() : base(Cmd_Id, Job_Ids.TRet_Level_Data) { }
    }
    public void Req_Level_Data()
    {
        TReq_Level_Data Req = new TReq_Level_Data();
        TSend_Cmd.Send_Cmd(Req);
    }
    private TEventArgs OnRet_Level_Data(string _str)
    {
        // Every field of the reply overwrites the matching GameData value; a key missing from the
        // JSON leaves its field at 0 or null, and that value is copied too.
        TRet_Level_Data Ret = SimpleJson.SimpleJson.DeserializeObject<TRet_Level_Data>(_str);

        GameData.Instance.Level = Ret.Level;
        GameData.Instance.Win = Ret.Win;
        GameData.Instance.Lost = Ret.Lost;
        GameData.Instance.Times = Ret.Times;
        GameData.Instance.Point = Ret.Point;
        GameData.Instance.Body_Type = Ret.Body_Type;
        GameData.Instance.Strength_Point = Ret.Strength_Point;
        GameData.Instance.Speed_Point = Ret.Speed_Point;
        GameData.Instance.Physical_Point = Ret.Physical_Point;
        GameData.Instance.Agility_Point = Ret.Agility_Point;
        GameData.Instance.Force_Point = Ret.Force_Point;
        GameData.Instance.Awake_Point = Ret.Awake_Point;
        GameData.Instance.Level_Point = Ret.Level_Point;
        GameData.Instance.Update_DateTime = Ret.Update_DateTime;

        return new TEventArgs(TEventArgs.IDs.Ret_Level_Data);
    }

    public class TReq_Update_Point : TBase_Cmd
    {
        public int Body_Type;

        public int Strength_Point;
        public int Speed_Point;
        public int Physical_Point;
        public int Agility_Point;
        public int Force_Point;
        public int Awake_Point;

        public TReq_Update_Point() : base(Cmd_Id, Job_Ids.TReq_Update_Point) { }
    }
    public class TRet_Update_Point : TBase_Cmd
    {
        public int Point;
        public int Body_Type;

        public int Strength_Point;
        public int Speed_Point;
        public int Physical_Point;
        public int Agility_Point;
        public int Force_Point;
        public int Awake_Point;

        public TRet_Update_Point() : base(Cmd_Id, Job_Ids.TRet_Update_Point) { }
    }
    /// <summary>
    /// Sends all point values at once; the reply in OnRet_Update_Point carries Point and the stored
    /// values, which then overwrite GameData.
    /// </summary>
    public void Req_Update_Point(int _body_type, int _strength_point, int _speed_point, int _physical_point, int _agility_point, int _force_point, int _awake_point)
    {
        TReq_Update_Point Req = new TReq_Update_Point();
        Req.Body_Type = _body_type;
        Req.Strength_Point = _strength_point;
        Req.Speed_Point = _speed_point;
        Req.Physical_Point = _physical_point;
        Req.Agility_Point = _agility_point;
        Req.Force_Point = _force_point;
        Req.Awake_Point = _awake_point;

        TSend_Cmd.Send_Cmd(Req);
    }
    public TEventArgs OnRet_Update_Point(string _str)
    {
        TRet_Update_Point Ret = SimpleJson.SimpleJson.DeserializeObject<TRet_Update_Point>(_str);

        GameData.Instance.Point = Ret.Point;
        GameData.Instance.Body_Type = Ret.Body_Type;
        GameData.Instance.Strength_Point = Ret.Strength_Point;
        GameData.Instance.Speed_Point = Ret.Speed_Point;
        GameData.Instance.Physical_Point = Ret.Physical_Point;
        GameData.Instance.Agility_Point = Ret.Agility_Point;
        GameData.Instance.Force_Point = Ret.Force_Point;
        GameData.Instance.Awake_Point = Ret.Awake_Point;

        return new TEventArgs(TEventArgs.IDs.Ret_Update_Point);
    }

    /// <summary>
    /// Carries no payload beyond the command and job ids.
    /// </summary>
    public class TReq_Add_Point : TBase_Cmd
    {
        public TReq_Add_Point() : base(Cmd_Id, Job_Ids.TReq_Add_Point) { }
    }
    public class TRet_Add_Point : TBase_Cmd
    {
        public int Add_Point;
        public int Point;
        public TRet_Add_Point() : base(Cmd_Id, Job_Ids.TRet_Add_Point) { }
    }
    public void Req_Add_Point()
    {
        TReq_Add_Point Req = new TReq_Add_Point();
        TSend_Cmd.Send_Cmd(Req);
    }
    private TEventArgs OnRet_Add_Point(string _str)
    {
        TRet_Add_Point Ret = SimpleJson.SimpleJson.DeserializeObject<TRet_Add_Point>(_str);
        
        GameData.Instance.Point = Ret.Point;

        TEventArgs Args = new TEventArgs(TEventArgs.IDs.Ret_Add_Point);
        // The gained amount travels in the event under the "Add_Point" key, while the new total
        // has already gone into GameData.Point.
        Args.Add("Add_Point", Ret.Add_Point);
        return Args;
    }
}
