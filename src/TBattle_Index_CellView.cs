/*
 * Renders one entry of the battle list in a scroller and handles taps on it. SetData binds an
 * entry and starts the entry's own battle-data request if that hasn't happened yet. Replies arrive
 * later through the static TEventArgs event, which raises FUpdate_Flag. The next Update fills the
 * texts from the entry and its cached TUser, then fades every captured child color in from black
 * over 0.25 s. Selection is shared through TBattle_Plane.Selected_Item: the first tap selects an
 * entry and a second tap starts the match.
 */
using UnityEngine;
using EnhancedUI.EnhancedScroller;
using UnityEngine.UI;
using UnityEngine.Events;

public class TBattle_Index_CellView : EnhancedScrollerCellView
{
    public const float Cell_Hieght = 160f;

    /// <summary>
    /// Raised by SetData or OnEventArgs and consumed by the next Update, which does the actual
    /// redraw.
    /// </summary>
    private bool FUpdate_Flag;
    private GameObject Contect_Object;
    private TBusy_Image Busy_Image;
    /// <summary>
    /// These arrays hold the child Texts and Images and their colors as captured in Awake; the
    /// colors are what FaderColor fades back to.
    /// </summary>
    private Text[] FText_ary;
    private Color[] FText_Color_ary;
    private Image[] FImage_ary;
    private Color[] FImage_Color_ary;

    private Text Index_Text;
    private Text NickName_Text;
    private Text Level_Text;
    private Text Win_Text;
    private Text Times_Text;
    private Text DateTime_Text;
    private TFlag_Image Flag_Image;
    private TProFile_Image ProFile_Image;

    private Button FSelf_Button;
    private Image FSelf_Image;
    /// <summary>
    /// Background color picked by Update_Background, red when selected and black otherwise; it is
    /// also the fade target for FSelf_Image.
    /// </summary>
    private Color FDefault_Color;
    private Text Point_Text;

    /// <summary>
    /// Seconds left of the 0.25 s fade-in that each redraw starts.
    /// </summary>
    private float FFader_Time;

    private TBattle_Data FData;

    public TBattle_Index_CellView()
    {
    }

    void Awake()
    {
        this.cellIdentifier = "TBattle_Index_CellView";
        FSelf_Button = this.GetComponent<Button>();
        // Entries still loading (Flag below 1) ignore taps. The first tap only selects the entry
        // on TBattle_Plane. A second tap on the already-selected entry stores its UId as the enemy
        // and switches to the PlayBoxer scene.
        FSelf_Button.onClick.AddListener(() => 
            {
                if (this.FData == null) return;
                if (this.FData.Flag < 1) return;
                if (TBattle_Plane.Instance.Selected_Item == FData)
                {
                    GameData.Instance.Enemy_UId = FData.UId;
                    TCurtainScript.Instance.GoToScene("PlayBoxer", transform.position);
                }
                else
                {
                    TBattle_Plane.Instance.Selected_Item = FData;
                }
            });
        FSelf_Image = this.GetComponent<Image>();
        Contect_Object = THelper.GetChild_GameObject(this.gameObject, "Contect_Object", true);
        Busy_Image = THelper.GetChild_Component<TBusy_Image>(this.gameObject, "Busy_Image", true);

        Index_Text = THelper.GetChild_Component<Text>(this.gameObject, "Index_Text", true);
        NickName_Text = THelper.GetChild_Component<Text>(this.gameObject, "NickName_Text", true);
        Level_Text = THelper.GetChild_Component<Text>(this.gameObject, "Level_Text", true);
        Win_Text = THelper.GetChild_Component<Text>(this.gameObject, "Win_Text", true);
        Times_Text = THelper.GetChild_Component<Text>(this.gameObject, "Times_Text", true);
        DateTime_Text = THelper.GetChild_Component<Text>(this.gameObject, "DateTime_Text", true);
        Flag_Image = THelper.GetChild_Component<TFlag_Image>(this.gameObject, "Flag_Image", true);
        ProFile_Image = THelper.GetChild_Component<TProFile_Image>(this.gameObject, "ProFile_Image", true);
        Point_Text = THelper.GetChild_Component<Text>(this.gameObject, "Point_Text", true);

        // GetComponentsInChildren also returns components on this object itself, so FSelf_Image is
        // part of FImage_ary as well.
        FText_ary = this.transform.GetComponentsInChildren<Text>();
        FText_Color_ary = new Color[this.FText_ary.Length];
        for (int i = 0; i < FText_Color_ary.Length; i++)
        {
            FText_Color_ary[i] = FText_ary[i].color;
        }
        FImage_ary = this.transform.GetComponentsInChildren<Image>();
        FImage_Color_ary = new Color[this.FImage_ary.Length];
        for (int i = 0; i < FImage_Color_ary.Length; i++)
        {
            FImage_Color_ary[i] = FImage_ary[i].color;
        }
    }
    // Use this for initialization
    void Start()
    {
        // The event is static, so OnDestroy removes the handler again; otherwise the event would
        // keep calling a destroyed cell.
        TEventArgs.OnEventArgs += this.OnEventArgs;
        // Content stays hidden behind the busy indicator until the first redraw.
        Contect_Object.gameObject.SetActive(false);
        Busy_Image.Show();
    }

    void OnDestroy()
    {
        TEventArgs.OnEventArgs -= this.OnEventArgs;
    }

    private void OnEventArgs(TEventArgs e)
    {
        if (this.FData == null) return;
        int uid;
        switch (e.ID)
        {
            // A profile reply for this cell's UId triggers a redraw, but only once the battle
            // record itself has been filled (Flag 1).
            case TEventArgs.IDs.Ret_User_Data:
            case TEventArgs.IDs.Ret_Update_ProFile:
                uid = e.Get<int>("UId");
                if (this.FData.Flag >= 1 && this.FData.UId == uid)
                {
                    this.FUpdate_Flag = true;
                }
                break;
            // A battle reply triggers a redraw only if the user record is not the Flag -1
            // placeholder that TUsers.Get creates. Otherwise the later user reply does the redraw.
            case TEventArgs.IDs.Ret_Battle_Data:
                uid = e.Get<int>("UId");
                if (this.FData.Flag >= 1 && this.FData.UId == uid)
                {
                    TUser usr = TUsers.Instance.Get(this.FData.UId);
                    if (usr != null)
                    {
                        this.FUpdate_Flag = usr.Flag >= 0;
                    }
                }
                break;
        }
    }

    void Update()
    {
        if (FUpdate_Flag)
        {
            TUser usr = TUsers.Instance.Get(this.FData.UId);
            FUpdate_Flag = false;
            FFader_Time = 0.25f;
            Busy_Image.Hiden();
            // The rank is 1-based: list index 0 shows "1".
            this.Index_Text.text = string.Format("{0}", TBattle_Datas.Instance.IndexOfData(this.FData) + 1);
            this.NickName_Text.text = usr.NickName;
            this.Level_Text.text = string.Format("<size='32'>Lv</size>{0}", this.FData.Level);
            this.Win_Text.text = string.Format("<size='20'>Win:</size> {0}", this.FData.Win);
            this.Times_Text.text = string.Format("<size='20'>Times:</size> {0}", this.FData.Times);
            this.DateTime_Text.text = THelper.Print_DateTime(this.FData.Update_DateTime);
            this.Flag_Image.Country_Code = usr.Country;
            this.ProFile_Image.Show(usr.Image_Url);
            this.Contect_Object.gameObject.SetActive(true);
            // Points for beating this entry are its level minus the player's level plus one,
            // floored at 0. Enemy Lv 5 against own Lv 3 gives 3; enemy Lv 1 against own Lv 4 gives
            // -2, shown as 0.
            int Point = this.FData.Level - GameData.Instance.Level + 1;
            if (Point < 0) Point = 0;
            this.Point_Text.text = string.Format("+<size='64'>{0}</size>pt", Point);
            // The background is chosen before the fade starts, so FaderColor lerps FSelf_Image
            // toward the new FDefault_Color.
            this.Update_Background();
            this.FaderColor(FFader_Time);
        }

        // Counts the fade down each frame and clamps it at 0, so the final call draws exactly the
        // captured colors.
        if (this.FFader_Time > 0f)
        {
            this.FFader_Time -= Time.deltaTime;
            if (this.FFader_Time < 0f) this.FFader_Time = 0f;
            this.FaderColor(FFader_Time);
        }
    }

    /// <summary>
    /// Dividing by the 0.25 s fade length turns time left into a Lerp factor: 1 is all black, 0 the
    /// captured colors, and 0.125 s left gives halfway. FSelf_Image is set last because it is also
    /// in FImage_ary and must end on FDefault_Color, not its Awake color.
    /// </summary>
    private void FaderColor(float _t)
    {
        _t = _t / 0.25f;
        for (int i = 0; i < this.FText_ary.Length; i++)
        {
            this.FText_ary[i].color = Color.Lerp(this.FText_Color_ary[i], Color.black, _t);
        }
        for (int i = 0; i < this.FImage_ary.Length; i++)
        {
            this.FImage_ary[i].color = Color.Lerp(this.FImage_Color_ary[i], Color.black, _t);
        }
        this.FSelf_Image.color = Color.Lerp(this.FDefault_Color, Color.black, _t);
    }

    public void SetData(TBattle_Data _data)
    {
        this.FData = _data;
        // An entry still at Flag 0 is marked -1 and its battle data requested once, so binding it
        // again while it loads sends no second request. The cell then waits behind the busy
        // indicator for Ret_Battle_Data.
        if ((this.FData == null) || (this.FData.Flag <= 0))
        {
            if ((this.FData != null) && (this.FData.Flag == 0))
            {
                this.FData.Flag = -1;
                TBattle_Client.Instance.Req_Battle_Data(this.FData.UId);
            }
            Contect_Object.gameObject.SetActive(false);
            Busy_Image.Show();
            FUpdate_Flag = false;
        }
        else
        {
            // A filled entry is redrawn at once only if its user is already loaded (Flag above 0).
            // Otherwise content stays hidden until a user event arrives.
            TUser usr = TUsers.Instance.Get(this.FData.UId);
            FUpdate_Flag = (usr != null) && (usr.Flag > 0);
            Contect_Object.gameObject.SetActive(FUpdate_Flag);
            if (FUpdate_Flag) Busy_Image.Hiden(); else Busy_Image.Show();
        }
    }

    private void Update_Background()
    {
        Color NowColor;
        // Entries still pending (Flag -1) are always black. The chosen color is stored as the fade
        // target too.
        if ((this.FData != null) && (this.FData.Flag >= 0))
        {
            NowColor = TBattle_Plane.Instance.Selected_Item == FData ? Color.red : Color.black;
        }
        else
        {
            NowColor = Color.black;
        }
        this.FSelf_Image.color = NowColor;
        this.FDefault_Color = NowColor;
    }

    /// <summary>
    /// Re-applies only the selection color and leaves the texts as they are.
    /// </summary>
    public override void RefreshCellView()
    {
        Update_Background();
    }
}
