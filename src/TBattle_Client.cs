/*
 * Wraps the battle service's request and reply messages. Each Req_ method builds a command tagged
 * with Cmd_Id and a job id and passes it to TSend_Cmd.Send_Cmd. Replies come back through
 * OnCmdEvent, which the constructor registers with TSend_Cmd under Cmd_Id. OnCmdEvent picks a
 * handler by job id. The handler parses the JSON text with SimpleJson, stores the results in
 * TBattle_Datas, TUsers or GameData, and returns a TEventArgs whose ID tells listeners which reply
 * arrived. Req_Update_Challenge sends GameData.Instance.Enemy_UId, so that value must already have
 * been set by a challenge reply or a list selection.
 */
using UnityEngine;

public class TBattle_Client
{
    /// <summary>
    /// These strings are also the switch keys in OnCmdEvent. Only the TRet_ ids have a case there,
    /// so the TReq_ ids are only used to tag outgoing commands.
    /// </summary>
    public class Job_Ids {
        public const string TReq_Enemy_Datas = "TReq_Enemy_Datas";    // 取敵手數值。
        public const string TRet_Enemy_Datas = "TRet_Enemy_Datas";    // 回傳敵手服務清單資料。
        public const string TReq_Battle_Datas = "TReq_Battle_Datas";  // 取戰鬥服務清單資料。
        public const string TRet_Battle_Datas = "TRet_Battle_Datas";  // 回傳戰鬥服務清單資料。
        public const string TReq_Challenge_Data = "TReq_Challenge_Data";  // 依選手的 UID 挑戰。
        public const string TRet_Challenge_Data = "TRet_Challenge_Data";  // 傳回挑戰資料。
        public const string TReq_Battle_Data = "TReq_Battle_Data";            // 取得戰報資料。
        public const string TRet_Battle_Data = "TRet_Battle_Data";            // 回傳戰報資料。
        public const string TReq_Update_Challenge = "TReq_Update_Challenge";  // 更新挑戰排名。
        public const string TRet_Update_Challenge = "TRet_Update_Challenge";  // 傳回升級資料。
    }

    /// <summary>
    /// Carries nothing beyond the service id and job id passed to the base constructor.
    /// </summary>
    public class TReq_Enemy_Datas : TBase_Cmd {
        public TReq_Enemy_Datas() : base(TBattle_Client.Cmd_Id, Job_Ids.TReq_Enemy_Datas) { }
    }
    public class TRet_Enemy_Datas : TBase_Cmd {
        public TRet_Enemy_Datas() : base(TBattle_Client.Cmd_Id, Job_Ids.TRet_Enemy_Datas) { }
        public int[] UId_ary;
    }

    public class TReq_Battle_Datas : TBase_Cmd {
        public TReq_Battle_Datas() : base(TBattle_Client.Cmd_Id, Job_Ids.TReq_Battle_Datas) { }
    }
    public class TRet_Battle_Datas : TBase_Cmd {
        public TRet_Battle_Datas() : base(TBattle_Client.Cmd_Id, Job_Ids.TRet_Battle_Datas) { }
        public int[] UId_ary;
    }

    public class TReq_Challenge_Data : TBase_Cmd {
        public TReq_Challenge_Data() : base(TBattle_Client.Cmd_Id, Job_Ids.TReq_Challenge_Data) { }
        public int Enemy_UId;
    }

    /// <summary>
    /// Holds one fighter's stats as nested reply data; it does not derive from TBase_Cmd.
    /// OnRet_Challenge_Data copies Level, Body_Type and the six point fields into GameData.
    /// </summary>
    public class TCmd_Battle_Data
    {
        //選手 UID
        public int UId;
        //選手暱稱
        public string NickName;
        //選手大頭貼網址
        public string Image_Url;
        //等級
        public int Level;
        //身材類型
        public int Body_Type;
        //肌力點數
        public int Strength_Point;
        //速度點數
        public int Speed_Point;
        //體力點數
        public int Physical_Point;
        //敏捷點數
        public int Agility_Point;
        //腕力點數
        public int Force_Point;
        //覺醒點數
        public int Awake_Point;
    }

    /// <summary>
    /// Owner_Data is the local player's stats, Enemy_Data the opponent's stats, and Enemy_User_Data
    /// the opponent's user record, which TUsers decodes. The handler reads all three.
    /// </summary>
    public class TRet_Challenge_Data : TBase_Cmd {
        public TRet_Challenge_Data() : base(TBattle_Client.Cmd_Id, Job_Ids.TRet_Challenge_Data) { }
        public TCmd_Battle_Data Owner_Data;
        public TClient.TCmd_User_Data Enemy_User_Data;
        public TCmd_Battle_Data Enemy_Data;

        /// <summary>
        /// Copied unchanged into GameData.Winner_Point.
        /// </summary>
        public int Winner_Point;
    }

    public class TReq_Battle_Data : TBase_Cmd {
        public TReq_Battle_Data() : base(TBattle_Client.Cmd_Id, Job_Ids.TReq_Battle_Data) { }
        public int Battle_UId;
    }
    /// <summary>
    /// The whole reply goes to TBattle_Datas. Only UId is also placed on the raised event.
    /// </summary>
    public class TRet_Battle_Data : TBase_Cmd {
        public TRet_Battle_Data() : base(TBattle_Client.Cmd_Id, Job_Ids.TRet_Battle_Data) { }
        //戰報 UID
        public int UId;

        public int Level;
        public int Win;
        public int Lost;
        public int Times;
        public int Winner_Point;
        /// <summary>
        /// Kept as the string received in the JSON; nothing here parses it.
        /// </summary>
        public string Update_DateTime;
    }

    /// <summary>
    /// Enemy_UId is filled from GameData and Winner_UId from the caller, both in
    /// Req_Update_Challenge.
    /// </summary>
    public class TReq_Update_Challenge : TBase_Cmd {
        public TReq_Update_Challenge() : base(TBattle_Client.Cmd_Id, Job_Ids.TReq_Update_Challenge) { }
        public int Enemy_UId;
        public int Winner_UId;
    }
    /// <summary>
    /// The handler copies both values straight into GameData, replacing its Level and Level_Up.
    /// </summary>
    public class TRet_Update_Challenge : TBase_Cmd {
        public TRet_Update_Challenge() : base(TBattle_Client.Cmd_Id, Job_Ids.TRet_Update_Challenge) { }
        public bool Level_Up;
        public int Level;
    }

    /// <summary>
    /// Used both in every command's base constructor and in the handler registration, so the
    /// service key for sending and receiving stays the same.
    /// </summary>
    public const string Cmd_Id = "TBattle_Service";

    private static TBattle_Client FInstance;
    /// <summary>
    /// Registers OnCmdEvent with TSend_Cmd under Cmd_Id, so replies for this service reach this
    /// object once it has been constructed.
    /// </summary>
    public TBattle_Client() {
        TSend_Cmd.Add_OnCmdEvent(TBattle_Client.Cmd_Id, OnCmdEvent);
    }
    /// <summary>
    /// The first access creates the instance, which also performs the registration. Later accesses
    /// return the same object.
    /// </summary>
    public static TBattle_Client Instance {
        get {
            if (FInstance == null) {
                FInstance = new TBattle_Client();
            }
            return FInstance;
        }
    }
    /// <summary>
    /// Job ids without a case, including every TReq_ id, leave e null, so the caller receives null.
    /// For example, "TRet_Battle_Data" goes to OnRet_Battle_Data and returns an event with ID
    /// Ret_Battle_Data.
    /// </summary>
    public TEventArgs OnCmdEvent(string _job_id, string _str) {
        TEventArgs e = null;
        switch (_job_id) {
            case Job_Ids.TRet_Enemy_Datas: e = OnRet_Enemy_Datas(_str); break;
            case Job_Ids.TRet_Battle_Datas: e = OnRet_Battle_Datas(_str); break;
            case Job_Ids.TRet_Challenge_Data: e = OnRet_Challenge_Data(_str); break;
            case Job_Ids.TRet_Battle_Data: e = OnRet_Battle_Data(_str); break;
            case Job_Ids.TRet_Update_Challenge: e = OnRet_Update_Challenge(_str); break;
        }
        return e;
    }

    /// <summary>
    /// Nothing is returned here; the reply is handled through OnCmdEvent under TRet_Enemy_Datas.
    /// </summary>
    public void Req_Enemy_Datas() {
        TReq_Enemy_Datas cmd = new TReq_Enemy_Datas();
        TSend_Cmd.Send_Cmd(cmd, null);
    }

    /// <summary>
    /// The event carries no payload, so listeners read the decoded list from TBattle_Datas.
    /// </summary>
    private TEventArgs OnRet_Enemy_Datas(string _str) {
        TRet_Enemy_Datas cmd = SimpleJson.SimpleJson.DeserializeObject<TRet_Enemy_Datas>(_str);
        TBattle_Datas.Instance.Decode_Data(cmd);
        TEventArgs e = new TEventArgs(TEventArgs.IDs.Ret_Enemy_Datas);
        return e;
    }

    public void Req_Battle_Datas() {
        TReq_Battle_Datas cmd = new TReq_Battle_Datas();
        TSend_Cmd.Send_Cmd(cmd, null);
    }
    /// <summary>
    /// TBattle_Plane listens for Ret_Battle_Datas to hide its busy window and reload its list from
    /// TBattle_Datas.
    /// </summary>
    private TEventArgs OnRet_Battle_Datas(string _str) {
        TRet_Battle_Datas cmd = SimpleJson.SimpleJson.DeserializeObject<TRet_Battle_Datas>(_str);
        TBattle_Datas.Instance.Decode_Data(cmd);
        TEventArgs e = new TEventArgs(TEventArgs.IDs.Ret_Battle_Datas);
        return e;
    }

    /// <summary>
    /// _uid is the opponent's id, sent as Enemy_UId.
    /// </summary>
    public void Req_Challenge_Data(int _uid) {
        TReq_Challenge_Data cmd = new TReq_Challenge_Data();
        cmd.Enemy_UId = _uid;
        TSend_Cmd.Send_Cmd(cmd, null);
    }
    /// <summary>
    /// Own stats are stored first. Next the opponent's user record is decoded and its Id becomes
    /// GameData.Enemy_UId, so that id comes from the user record rather than from Enemy_Data.UId.
    /// The opponent's stats are stored last.
    /// </summary>
    private TEventArgs OnRet_Challenge_Data(string _str) {
        TRet_Challenge_Data _cmd = SimpleJson.SimpleJson.DeserializeObject<TRet_Challenge_Data>(_str);
        //取得本人的資訊

        GameData.Instance.Body_Type = _cmd.Owner_Data.Body_Type;
        GameData.Instance.Level = _cmd.Owner_Data.Level;
        GameData.Instance.Strength_Point = _cmd.Owner_Data.Strength_Point;
        GameData.Instance.Speed_Point = _cmd.Owner_Data.Speed_Point;
        GameData.Instance.Physical_Point = _cmd.Owner_Data.Physical_Point;
        GameData.Instance.Agility_Point = _cmd.Owner_Data.Agility_Point;
        GameData.Instance.Force_Point = _cmd.Owner_Data.Force_Point;
        GameData.Instance.Awake_Point = _cmd.Owner_Data.Awake_Point;

        //取得敵手的資訊, 敵手隨時都會轉變身形, 所以, 要另外取得完整的 User 資訊
        TUser enemy = TUsers.Instance.Decode_Data(_cmd.Enemy_User_Data);
        // This is the value Req_Update_Challenge later sends as Enemy_UId.
        GameData.Instance.Enemy_UId = enemy.Id;

        // Opponent stats come from Enemy_Data, separately from the user record decoded above.
        GameData.Instance.Enemy_Level = _cmd.Enemy_Data.Level;
        GameData.Instance.Enemy_Body_Type = _cmd.Enemy_Data.Body_Type;
        GameData.Instance.Enemy_Strength_Point = _cmd.Enemy_Data.Strength_Point;
        GameData.Instance.Enemy_Speed_Point = _cmd.Enemy_Data.Speed_Point;
        GameData.Instance.Enemy_Physical_Point = _cmd.Enemy_Data.Physical_Point;
        GameData.Instance.Enemy_Agility_Point = _cmd.Enemy_Data.Agility_Point;
        GameData.Instance.Enemy_Force_Point = _cmd.Enemy_Data.Force_Point;
        GameData.Instance.Enemy_Awake_Point = _cmd.Enemy_Data.Awake_Point;

        GameData.Instance.Winner_Point = _cmd.Winner_Point;

        TEventArgs e = new TEventArgs(TEventArgs.IDs.Ret_Challenge_Data);
        return e;
    }

    /// <summary>
    /// _uid is the battle report's id, sent as Battle_UId.
    /// </summary>
    public void Req_Battle_Data(int _uid) {
        TReq_Battle_Data cmd = new TReq_Battle_Data();
        cmd.Battle_UId = _uid;
        TSend_Cmd.Send_Cmd(cmd, null);
    }
    /// <summary>
    /// After storing, the report's UId is added to the event under the key "UId" so listeners can
    /// tell which entry was returned.
    /// </summary>
    private TEventArgs OnRet_Battle_Data(string _str) {
        TRet_Battle_Data cmd = SimpleJson.SimpleJson.DeserializeObject<TRet_Battle_Data>(_str);
        TBattle_Datas.Instance.Decode_Data(cmd);

        TEventArgs e = new TEventArgs(TEventArgs.IDs.Ret_Battle_Data);
        e.Add("UId", cmd.UId);
        return e;
    }

    /// <summary>
    /// Enemy_UId is read from GameData at send time. Either OnRet_Challenge_Data or the Challenge
    /// button in TBattle_Plane sets it; if neither has, whatever GameData holds is sent.
    /// </summary>
    public void Req_Update_Challenge(int _winner_uid) {
        TReq_Update_Challenge cmd = new TReq_Update_Challenge();
        cmd.Winner_UId = _winner_uid;
        cmd.Enemy_UId = GameData.Instance.Enemy_UId;
        TSend_Cmd.Send_Cmd(cmd, null);
    }
    /// <summary>
    /// Listeners of Ret_Update_Challenge find the new Level and Level_Up in GameData rather than on
    /// the event.
    /// </summary>
    private TEventArgs OnRet_Update_Challenge(string _str) {
        TRet_Update_Challenge cmd = SimpleJson.SimpleJson.DeserializeObject<TRet_Update_Challenge>(_str);

        GameData.Instance.Level = cmd.Level;
        GameData.Instance.Level_Up = cmd.Level_Up;

        TEventArgs e = new TEventArgs(TEventArgs.IDs.Ret_Update_Challenge);
        return e;
    }
}
