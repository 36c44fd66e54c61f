/*
 * Shows one ranked row of the leaderboard list and loads it lazily from the server. SetData
 * receives a cached row from TLeaderBoard_Datas. An unloaded row (Flag 0) is marked -1 and
 * requested, and a busy spinner stands in until the reply arrives. OnEventArgs listens for the
 * row's reply and for user data or profile updates with a matching UId, and raises FUpdate_Flag.
 * Update then fills the texts from the row and the TUsers entry and fades the content in from
 * black over 0.25 seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;

public class TLeaderBoard_Index_CellView : EnhancedScrollerCellView
{
    public const float Cell_Hieght = 160;

    bool FUpdate_Flag;

    private GameObject Contect_Object;
    TBusy_Image Busy_Image;

    Text Id_Text;
    Text Index_Text;
    TProFile_Image ProFile_Image;
    Text NickName_Text;
    Text Level_Text;
    Text Win_Text;
    Text Times_Text;
    Text DateTime_Text;

    Image FSelf_Image;
    Color FSelf_Image_Color;

    TFlag_Image Flag_Image;

    Text[] FText_ary;
    Color[] FText_Color_ary;

    Image[] FImage_ary;
    Color[] FImage_Color_ary;

    float FFader_Time;

    float FFade_Time;

    /// <summary>
    /// Row currently bound to this recycled cell; it is replaced on each SetData, so events for
    /// earlier rows fail the rank and UId checks.
    /// </summary>
    TLeaderBoard_Data FData;

    private void Awake()
    {
        Contect_Object = THelper.GetChild_GameObject(gameObject, "Contect_Object", true);
        Busy_Image = THelper.GetChild_Component<TBusy_Image>(gameObject, "Busy_Image", true);

        // The cell's own Image is faded too, but it lies outside Contect_Object, so it is captured
        // separately.
        FSelf_Image = GetComponent<Image>();
        FSelf_Image_Color = FSelf_Image.color;

        // Only Texts and Images under Contect_Object are collected for the fade.
        FText_ary = Contect_Object.transform.GetComponentsInChildren<Text>();
        FText_Color_ary = new Color[FText_ary.Length];
        for (int i = 0; i < FText_Color_ary.Length; i++)
        {
            FText_Color_ary[i] = FText_ary[i].color;
        }

        FImage_ary = Contect_Object.transform.GetComponentsInChildren<Image>();
        FImage_Color_ary = new Color[FImage_ary.Length];
        for (int i = 0; i < FImage_Color_ary.Length; i++)
        {
            FImage_Color_ary[i] = FImage_ary[i].color;
        }

        Id_Text = THelper.GetChild_Component<Text>(gameObject, "Id_Text", true);
        Index_Text = THelper.GetChild_Component<Text>(gameObject, "Index_Text", true);
        ProFile_Image = THelper.GetChild_Component<TProFile_Image>(gameObject, "ProFile_Image", true);
        NickName_Text = THelper.GetChild_Component<Text>(gameObject, "NickName_Text", true);
        Level_Text = THelper.GetChild_Component<Text>(gameObject, "Level_Text", true);
        Win_Text = THelper.GetChild_Component<Text>(gameObject, "Win_Text", true);
        Times_Text = THelper.GetChild_Component<Text>(gameObject, "Times_Text", true);
        Flag_Image = THelper.GetChild_Component<TFlag_Image>(gameObject, "Flag_Image", true);
        DateTime_Text = THelper.GetChild_Component<Text>(gameObject, "DateTime_Text", true);

        cellIdentifier = "TLeaderBoard_Index1_CellView";

        FSelf_Image = GetComponent<Image>();
    }

    // Use this for initialization
    void Start()
    {
        // Subscribed in Start and removed in OnDestroy, so a destroyed cell stops receiving
        // events.
        TEventArgs.OnEventArgs += OnEventArgs;

        Contect_Object.gameObject.SetActive(false);
        Busy_Image.Show();
    }

    void OnDestroy()
    {
        TEventArgs.OnEventArgs -= OnEventArgs;
    }

    void OnEventArgs(TEventArgs e)
    {
        if (FData == null) return;

        switch (e.ID)
        {
            case TEventArgs.IDs.Ret_User_Data:
            case TEventArgs.IDs.Ret_Update_ProFile:
                // Rows not yet filled have no meaningful UId, so user events are ignored until
                // Decode_Data has set Flag to 1.
                if (FData.Flag >= 1)
                {
                    int _uid = e.Get<int>("UId");
                    if (FData.UId == _uid)
                    {
                        FUpdate_Flag = true;
                    }
                }

                break;

            case TEventArgs.IDs.Ret_LeaderBoard_Data:

                if (FData.Flag >= 1)
                {
                    int _rank = e.Get<int>("Rank");
                    // The reply event carries only a rank, so each cell matches it against its own
                    // row.
                    if (FData.Rank == _rank)
                    {
                        TUser _user = TUsers.Instance.Get(FData.UId);
                        if (_user != null)
                        {
                            // The row is drawn only once its user is known in TUsers; otherwise
                            // the spinner stays until a Ret_User_Data event arrives for that UId.
                            FUpdate_Flag = _user.Flag >= 0;
                        }
                    }
                }

                break;
        }
    }

    public void SetData(TLeaderBoard_Data _data)
    {
        FData = _data;
        // Flag 0 means never requested and -1 means a request is in flight, so a row is requested
        // once even when several cells or rebinds show it.
        if (FData == null || FData.Flag <= 0)
        {
            if (FData != null && FData.Flag == 0)
            {
                FData.Flag = -1;
                TLeaderBoard_Client.Instance.Req_LeaderBoard_Data(FData);
            }

            Contect_Object.gameObject.SetActive(false);
            Busy_Image.Show();

            FUpdate_Flag = false;
        }
        else
        {
            TUser _user = TUsers.Instance.Get(FData.UId);
            // A loaded row still waits for its user record before the content is shown.
            FUpdate_Flag = _user != null && _user.Flag > 0;

            Contect_Object.gameObject.SetActive(FUpdate_Flag);
            if (FUpdate_Flag) Busy_Image.Hiden(); else Busy_Image.Show();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (FUpdate_Flag)
        {
            FUpdate_Flag = false;
            FFader_Time = 0.25f;

            Id_Text.text = string.Format("ID:{0}", FData.UId);

            Index_Text.text = THelper.Print_Rank(FData.Rank);

            TUser _user = TUsers.Instance.Get(FData.UId);

            ProFile_Image.Show(_user);

            Flag_Image.Country_Code = _user.Country;

            NickName_Text.text = _user.NickName;

            Level_Text.text = string.Format("<size='32'>Lv</size>{0}", FData.Level);
            Win_Text.text = string.Format("<size='20'>Win:</size> {0}", FData.Win);
            Times_Text.text = string.Format("<size='20'>Times:</size> {0}", FData.Times);


            DateTime_Text.text = THelper.Print_DateTime(FData.Update_DateTime);

            Busy_Image.Hiden();
            Contect_Object.gameObject.SetActive(true);

            FaderColor(FFader_Time);
        }

        // The fade advances only while the content is visible, so a row hidden by SetData keeps
        // its remaining fade time.
        if (Contect_Object.gameObject.activeSelf && FFader_Time > 0)
        {
            FFader_Time -= Time.deltaTime;
            if (FFader_Time < 0) FFader_Time = 0;
            FaderColor(FFader_Time);
        }
    }

    void FaderColor(float _t)
    {
        // Converts remaining seconds to a 0..1 factor: 0.25 gives full black, and 0 gives the
        // colours stored in Awake.
        _t /= 0.25f;

        FSelf_Image.color = Color.Lerp(FSelf_Image_Color, Color.black, _t);

        for (int i = 0; i < FText_ary.Length; i++)
        {
            FText_ary[i].color = Color.Lerp(FText_Color_ary[i], Color.black, _t);
        }

        for (int i = 0; i < FImage_ary.Length; i++)
        {
            FImage_ary[i].color = Color.Lerp(FImage_Color_ary[i], Color.black, _t);
        }
    }
}
