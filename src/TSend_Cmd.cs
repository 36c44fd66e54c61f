/*
 * Sends commands to a game server over HTTP from one persistent GameObject created on first use,
 * running each request in its own coroutine. Each reply is zlib-decompressed, parsed as JSON into
 * TWWW_Data and routed by Cmd_Id to a handler registered with Add_OnCmdEvent. The handler's
 * TEventArgs is queued, and Update calls TEventArgs.Update every frame. A network error, an
 * unroutable reply or a handler returning null shows TDiscount_Window instead.
 */
using SimpleJson;
using Ionic.Zlib;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TSend_Cmd : MonoBehaviour
{
    const bool FDebug_Server = false;
    const string FServer_Dns = "playboxer.talrelor.example";

    /// <summary>
    /// Reply envelope; Cmd is the payload, handed to the handler as text through ToString.
    /// </summary>
    public class TWWW_Data {
        public bool Error;
        public string Error_Message;
        public string Cmd_Id;
        public string Job_Id;
        public object Cmd;
    }

    /// <summary>
    /// A handler turns a job id and the payload text into an event to queue, or returns null to
    /// report failure.
    /// </summary>
    public delegate TEventArgs TOnCmdEvent_Func(string _job_id, string _str);
    
    static GameObject Send_Cmd_GameObject = null;
    static TSend_Cmd Send_Cmd_Componen = null;
    public static string Session_Id = string.Empty;

    /// <summary>
    /// The host object survives scene loads, so later calls reuse one component as the coroutine
    /// runner.
    /// </summary>
    public static void Send_Cmd(TBase_Cmd _cmd, byte[] image_bytes = null) {
        if (Send_Cmd_GameObject == null) {
            Send_Cmd_GameObject = new GameObject();
            Send_Cmd_GameObject.name = "Send_Cmd";
            Send_Cmd_GameObject.AddComponent<TSend_Cmd>();
            Send_Cmd_Componen = Send_Cmd_GameObject.GetComponent<TSend_Cmd>();
            DontDestroyOnLoad(Send_Cmd_GameObject);
        }
        Send_Cmd_Componen.Send_Cmd_Func(_cmd, image_bytes);
    }

    /// <summary>
    /// Logged in means a non-empty session id.
    /// </summary>
    public static bool Is_Login() {
        if (string.IsNullOrEmpty(Session_Id))
            return false;
        return true;
    }

    /// <summary>
    /// Static routing table keyed by Cmd_Id, shared across scenes.
    /// </summary>
    static Dictionary<string, TOnCmdEvent_Func> FOnCmdEvent_Dict = new Dictionary<string, TOnCmdEvent_Func>();

    // Use this for initialization
    void Start() {
    }

    // Update is called once per frame
    void Update() {
        TEventArgs.Update();
    }

    private void FixedUpdate() {
    }

    private void LateUpdate() {
    }

    public string JSON_Server_Url {
        get {
            return string.Format("http://{0}:3901/", FServer_Dns);
        }
    }

    /// <summary>
    /// 傳遞封包, 至外圍系統(ex:www或第三方系統...)
    /// </summary>
    /// <param name="_req"></param>
    public void Send_Cmd_Func(TBase_Cmd _cmd, byte[] image_bytes) {
        StartCoroutine(OnCoroutine_Send_Cmd(_cmd, image_bytes));
    }

    /// <summary>
    /// 透過WWW傳送封包, 但只能透過WWWForm, 在此透過JSON封裝後傳送
    /// </summary>
    /// <param name="_req"></param>
    /// <returns></returns>
    IEnumerator OnCoroutine_Send_Cmd(TBase_Cmd _req, byte[] image_bytes) {
        var postForm = new WWWForm();
        postForm.AddField("AppId", "com.mivotec.playboxer");
        postForm.AddField("Session_Id", Session_Id);
        // The command is serialized to JSON and sent as a form field next to the session id; image
        // bytes, when given, go as a binary part.
        postForm.AddField("Cmd", SimpleJson.SimpleJson.SerializeObject(_req));

        if (image_bytes != null) {
            postForm.AddBinaryData("ImageData", image_bytes, "ImageData", "application/octet-stream");
        }

        var _www = new WWW(JSON_Server_Url, postForm);

        // Suspends the coroutine until the request finishes.
        yield return _www;

        // A transport error and an unhandled reply both show the same window, and the WWW is
        // disposed in either case.
        if (_www.error == null) {
            if (!OnRcv_Cmd(_www.bytes)) {
                TDiscount_Window.Instance.Show();
            }
        }
        else {
            TDiscount_Window.Instance.Show();
        }
        _www.Dispose();
    }

    public static void Add_OnCmdEvent(string cmd_id, TOnCmdEvent_Func func) {
        // Dictionary.Add throws if the same cmd_id is registered twice.
        FOnCmdEvent_Dict.Add(cmd_id, func);
    }

    /// <summary>
    /// 從WWW_Data轉換成真正封包
    /// </summary>
    /// <param name="_req"></param>
    /// <param name="_www"></param>
    /// <returns></returns>
    public bool OnRcv_Cmd(byte[] bytes) {
        // Replies must be zlib-compressed JSON text.
        string _str = ZlibStream.UncompressString(bytes);

        var _www_data = SimpleJson.SimpleJson.DeserializeObject<TWWW_Data>(_str);

        if (_www_data != null && _www_data.Cmd != null) {
            TOnCmdEvent_Func _func = null;
            // A reply whose Cmd_Id has no registered handler falls through and returns false.
            if (FOnCmdEvent_Dict.TryGetValue(_www_data.Cmd_Id, out _func)) {
                TEventArgs _args = _func(_www_data.Job_Id, _www_data.Cmd.ToString());
                if (_args != null) {
                    TEventArgs.EventQueue.Enqueue(_args);
                    return true;
                }
            }
        }

        return false;
    }
}
