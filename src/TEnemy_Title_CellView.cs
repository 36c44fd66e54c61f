/*
 * Fills a header cell in an EnhancedScroller list with the owner's profile and stats from TUsers
 * and GameData, then fades it in from black. SetData only raises a flag, and the next Update does
 * the work: it writes the nickname, level, win and times counts, date, country flag and profile
 * picture, plus the points still needed for the next level. Awake records each child Text and
 * Image colour once. FaderColor blends from those stored colours toward black as FFader_Time
 * counts down from 0.25 seconds to zero.
 */
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;

public class TEnemy_Title_CellView : EnhancedScrollerCellView
{
    public const float Cell_Hieght = 400;

    /// <summary>
    /// Set by SetData and cleared by Update, so any number of SetData calls before the next frame
    /// cause a single refresh.
    /// </summary>
    bool FUpdate_Flag;

    Image Bg_Image;
    /// <summary>
    /// Colour of Bg_Image as captured in Awake; the fade ends on this value.
    /// </summary>
    Color FBg_Image_Color;

    Text[] FText_ary;
    /// <summary>
    /// Parallel to FText_ary: entry i is the starting colour of text i, read before any fade
    /// touches it.
    /// </summary>
    Color[] FText_Color_ary;

    Image[] FImage_ary;
    Color[] FImage_Color_ary;

    private GameObject Contect_Object;
    TBusy_Image Busy_Image;

    Text Index_Text;
    Text NickName_Text;
    Text Level_Text;
    Text Win_Text;
    Text Times_Text;
    Text DateTime_Text;
    TFlag_Image Flag_Image;
    TProFile_Image ProFile_Image;
    Text Level_Info_Text;

    /// <summary>
    /// Seconds left in the fade, from 0.25 down to 0; while it is above zero, Update keeps
    /// recolouring the cell.
    /// </summary>
    float FFader_Time;

    private void Awake()
    {
         Contect_Object = THelper.GetChild_GameObject(gameObject, "Contect_Object", true);

        Bg_Image = THelper.GetChild_Component<Image>(gameObject, "Bg_Image", true);
        FBg_Image_Color = Bg_Image.color;

        cellIdentifier = "TEnemy_Title_CellView";
        Index_Text = THelper.GetChild_Component<Text>(gameObject, "Index_Text", true);
        NickName_Text = THelper.GetChild_Component<Text>(gameObject, "NickName_Text", true);
        Level_Text = THelper.GetChild_Component<Text>(gameObject, "Level_Text", true);
        Win_Text = THelper.GetChild_Component<Text>(gameObject, "Win_Text", true);
        Times_Text = THelper.GetChild_Component<Text>(gameObject, "Times_Text", true);
        DateTime_Text = THelper.GetChild_Component<Text>(gameObject, "DateTime_Text", true);
        Flag_Image = THelper.GetChild_Component<TFlag_Image>(gameObject, "Flag_Image", true);
        ProFile_Image = THelper.GetChild_Component<TProFile_Image>(gameObject, "ProFile_Image", true);
        Level_Info_Text = THelper.GetChild_Component<Text>(gameObject, "Level_Info_Text", true);

        FText_ary = transform.GetComponentsInChildren<Text>();
        FText_Color_ary = new Color[FText_ary.Length];
        for (int i = 0; i < FText_Color_ary.Length; i++)
        {
            FText_Color_ary[i] = FText_ary[i].color;
        }

        FImage_ary = transform.GetComponentsInChildren<Image>();
        FImage_Color_ary = new Color[FImage_ary.Length];
        for (int i = 0; i < FImage_Color_ary.Length; i++)
        {
            FImage_Color_ary[i] = FImage_ary[i].color;
        }
    }

    private void Start()
    {
        // Content stays hidden until the first refresh in Update turns it on.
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

            NickName_Text.text = TUsers.Instance.Owner.NickName;

            Level_Text.text = string.Format("<size='32'>Lv</size>{0}", GameData.Instance.Level);
            Win_Text.text = string.Format("<size='20'>Win:</size> {0}", GameData.Instance.Win);
            Times_Text.text = string.Format("<size='20'>Times:</size> {0}", GameData.Instance.Times);
            DateTime_Text.text = THelper.Print_DateTime(GameData.Instance.Update_DateTime);

            Flag_Image.Country_Code = TUsers.Instance.Owner.Country;

            ProFile_Image.Show(TUsers.Instance.Owner.Image_Url);

            Contect_Object.gameObject.SetActive(true);

            if (GameData.Instance.Level < 100)
            {
                // Points to the next level grow by ten per level: at Level 4 the target is
                // (4+1)*10 = 50, so with Level_Point 32 the text asks for 18 pt.
                int _total = (GameData.Instance.Level + 1) * 10;

                Level_Info_Text.text = string.Format("Advanced to the next level you need: {0} pt", _total - GameData.Instance.Level_Point);
            }
            else
            {
                Level_Info_Text.text = "You already are the highest level !!!!";
            }

            // Starts the fade at full black (t = 1) before the countdown below takes its first
            // step in the same frame.
            FaderColor(FFader_Time);
        }

        if (FFader_Time > 0)
        {
            // Clamped to zero so the last step lands exactly on the stored colours.
            FFader_Time -= Time.deltaTime;
            if (FFader_Time < 0) FFader_Time = 0;
            FaderColor(FFader_Time);
        }
    }

    void FaderColor(float _t)
    {
        // Scales remaining time to 0..1: 0.25 gives 1 (black), 0.1 gives 0.4 (40% of the way to
        // black), and 0 gives the stored colour.
        _t /= 0.25f;

        Bg_Image.color = Color.Lerp(FBg_Image_Color, Color.black, _t);

        for (int i = 0; i < FText_ary.Length; i++)
        {
            FText_ary[i].color = Color.Lerp(FText_Color_ary[i], Color.black, _t);
        }

        for (int i = 0; i < FImage_ary.Length; i++)
        {
            if (FImage_ary[i].gameObject == Bg_Image.gameObject) continue; //不加入背景

            FImage_ary[i].color = Color.Lerp(FImage_Color_ary[i], Color.black, _t);
        }
    }

    public void SetData()
    {
        FUpdate_Flag = true;
    }
}
