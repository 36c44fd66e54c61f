/*
 * Header cell showing the player's own profile and stats rather than a list entry. SetData raises
 * a flag, and the next Update fills the texts from TUsers.Owner and GameData, including the points
 * still needed for the next level. That Update also starts a 0.25 s fade in from black, which then
 * counts down each frame. Colors are captured in Awake as fade targets, with the background image
 * tracked on its own.
 */
using UnityEngine;
using EnhancedUI.EnhancedScroller;
using UnityEngine.UI;

public class TBattle_Title_CellView : EnhancedScrollerCellView
{
    public const float Cell_Hieght = 400f;

    private bool FUpdate_Flag;
    private Image Bg_Image;
    private Color FBg_Image_Color;
    private Text[] FText_ary;
    private Color[] FText_Color_ary;
    private Image[] FImage_ary;
    private Color[] FImage_Color_ary;
    private GameObject Contect_Object;
    private TBusy_Image Busy_Image;

    private Text Index_Text;
    private Text NickName_Text;
    private Text Level_Text;
    private Text Win_Text;
    private Text Times_Text;
    private Text DateTime_Text;
    private TFlag_Image Flag_Image;
    private TProFile_Image ProFile_Image;
    private Text Level_Info_Text;
    private float FFader_Time;

    public TBattle_Title_CellView()
    {
    }
    void Awake()
    {
        Contect_Object = THelper.GetChild_GameObject(this.gameObject, "Contect_Object", true);
        Bg_Image = THelper.GetChild_Component<Image>(this.gameObject, "Bg_Image", true);
        // The background's color is kept separately because FaderColor fades it on its own and
        // skips it in the image loop.
        FBg_Image_Color = Bg_Image.color;
        this.cellIdentifier = "TBattle_Title_CellView";

        Index_Text = THelper.GetChild_Component<Text>(this.gameObject, "Index_Text", true);
        NickName_Text = THelper.GetChild_Component<Text>(this.gameObject, "NickName_Text", true);
        Level_Text = THelper.GetChild_Component<Text>(this.gameObject, "Level_Text", true);
        Win_Text = THelper.GetChild_Component<Text>(this.gameObject, "Win_Text", true);
        Times_Text = THelper.GetChild_Component<Text>(this.gameObject, "Times_Text", true);
        DateTime_Text = THelper.GetChild_Component<Text>(this.gameObject, "DateTime_Text", true);
        Flag_Image = THelper.GetChild_Component<TFlag_Image>(this.gameObject, "Flag_Image", true);
        ProFile_Image = THelper.GetChild_Component<TProFile_Image>(this.gameObject, "ProFile_Image", true);
        Level_Info_Text = THelper.GetChild_Component<Text>(this.gameObject, "Level_Info_Text", true);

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
        // Content stays hidden until SetData triggers the first redraw.
        Contect_Object.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (FUpdate_Flag)
        {
            FUpdate_Flag = false;
            FFader_Time = 0.25f;
            Contect_Object.gameObject.SetActive(true);

            this.NickName_Text.text = TUsers.Instance.Owner.NickName;
            this.Level_Text.text = string.Format("<size='32'>Lv</size>{0}", GameData.Instance.Level);
            this.Win_Text.text = string.Format("<size='20'>Win:</size> {0}", GameData.Instance.Win);
            this.Times_Text.text = string.Format("<size='20'>Times:</size> {0}", GameData.Instance.Times);
            this.DateTime_Text.text = THelper.Print_DateTime(GameData.Instance.Update_DateTime);
            this.Flag_Image.Country_Code = TUsers.Instance.Owner.Country;
            this.ProFile_Image.Show(TUsers.Instance.Owner.Image_Url);
            this.Contect_Object.gameObject.SetActive(true);
            // Below level 100, the next level needs (Level + 1) * 10 points. At Lv 4 with 42
            // points that is 50 - 42 = 8 pt left. Level 100 and above gets the highest-level
            // message instead.
            if (GameData.Instance.Level < 100)
            {
                int nNext = (GameData.Instance.Level + 1) * 10;
                Level_Info_Text.text = string.Format("Advanced to the next level you need: {0} pt", nNext - GameData.Instance.Level_Point);
            }
            else
            {
                Level_Info_Text.text = "You already are the highest level !!!!";
            }
            FaderColor(FFader_Time);
        }
        if (this.FFader_Time > 0f)
        {
            this.FFader_Time -= Time.deltaTime;
            if (this.FFader_Time < 0f) this.FFader_Time = 0f;
            this.FaderColor(FFader_Time);
        }
    }

    /// <summary>
    /// Time left divided by 0.25 becomes the Lerp factor: 1 is fully black, 0 the captured colors.
    /// </summary>
    private void FaderColor(float _t)
    {
        _t = _t / 0.25f;
        this.Bg_Image.color = Color.Lerp(this.FBg_Image_Color, Color.black, _t);
        for (int i = 0; i < this.FText_ary.Length; i++)
        {
            this.FText_ary[i].color = Color.Lerp(this.FText_Color_ary[i], Color.black, _t);
        }
        for (int i = 0; i < this.FImage_ary.Length; i++)
        {
            // Bg_Image was already faded from FBg_Image_Color above; skipping it here keeps the
            // loop from overwriting that with its Awake color.
            if (FImage_ary[i].gameObject == Bg_Image.gameObject)
            {
                continue;
            }
            this.FImage_ary[i].color = Color.Lerp(this.FImage_Color_ary[i], Color.black, _t);
        }
    }

    /// <summary>
    /// Only flags a redraw; the next Update reads the owner's data as it is at that moment.
    /// </summary>
    public void SetData()
    {
        FUpdate_Flag = true;
    }
}
