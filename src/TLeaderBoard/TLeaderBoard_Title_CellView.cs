/*
 * Shows the owner's own leaderboard entry at the top of the leaderboard list and fades it in from
 * black. SetData sets a flag, and the next Update reads TUsers.Instance.Owner and the owner rank
 * fields that TLeaderBoard_Client writes from the server reply, plus the board's update time from
 * TLeaderBoard_Datas. With no owner, the rank block stays hidden. With an owner but no rank
 * timestamp, a no-data label replaces the rank, level, win, times and date texts. Colours captured
 * in Awake are the targets of the 0.25 second fade.
 */
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;

namespace TLeaderBoard
{
    public class TLeaderBoard_Title_CellView : EnhancedScrollerCellView
    {
        public const float Cell_Hieght = 480;

        /// <summary>
        /// Raised by SetData and consumed by Update, so UI writes happen at most once per frame no
        /// matter how often SetData is called.
        /// </summary>
        bool FUpdate_Flag;

        Image Bg_Image;
        /// <summary>
        /// Background colour from Awake; FaderColor blends from black back to this.
        /// </summary>
        Color FBg_Image_Color;

        Text Rank_Label_Text;

        Text Rank_Text;
        TProFile_Image ProFile_Image;
        Text NickName_Text;
        Text Level_Text;
        Text Win_Text;
        Text Times_Text;
        Text DateTime_Text;

        Image Rank_Group;
        Text LeaderBoard_Update_DateTime_Text;
        Text NoneData_Text;
        TFlag_Image Flag_Image;

        /// <summary>
        /// Every Text under the cell, including Rank_Label_Text and NoneData_Text; their original
        /// colours sit at the same index in FText_Color_ary.
        /// </summary>
        Text[] FText_ary;
        Color[] FText_Color_ary;

        Image[] FImage_ary;
        Color[] FImage_Color_ary;

        float FFader_Time;


        private void Awake()
        {
            Bg_Image = THelper.GetChild_Component<Image>(gameObject, "Bg_Image", true);
            FBg_Image_Color = Bg_Image.color;

            cellIdentifier = "TLeaderBoard_Title_CellView";
            Rank_Group = THelper.GetChild_Component<Image>(gameObject, "Rank_Group", true);

            NoneData_Text = THelper.GetChild_Component<Text>(gameObject, "NoneData_Text", true);

            Rank_Label_Text = THelper.GetChild_Component<Text>(gameObject, "Rank_Label_Text", true);
            Rank_Text = THelper.GetChild_Component<Text>(gameObject, "Rank_Text", true);
            ProFile_Image = THelper.GetChild_Component<TProFile_Image>(gameObject, "ProFile_Image", true);
            NickName_Text = THelper.GetChild_Component<Text>(gameObject, "NickName_Text", true);
            Level_Text = THelper.GetChild_Component<Text>(gameObject, "Level_Text", true);
            Win_Text = THelper.GetChild_Component<Text>(gameObject, "Win_Text", true);
            Times_Text = THelper.GetChild_Component<Text>(gameObject, "Times_Text", true);
            Flag_Image = THelper.GetChild_Component<TFlag_Image>(gameObject, "Flag_Image", true);
            DateTime_Text = THelper.GetChild_Component<Text>(gameObject, "DateTime_Text", true);

            LeaderBoard_Update_DateTime_Text = THelper.GetChild_Component<Text>(gameObject, "LeaderBoard_Update_DateTime_Text", true);

            // Colours are captured here, before Start or any fade runs, so they hold the prefab's
            // own values.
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

        // Use this for initialization
        void Start()
        {
            // Hidden until Update confirms there is an owner.
            Rank_Group.gameObject.SetActive(false);
        }

        private void Update()
        {
            if (FUpdate_Flag)
            {
                FUpdate_Flag = false;

                TUser _user = TUsers.Instance.Owner;

                // With no owner, nothing else is filled and no fade starts, leaving only the
                // background.
                if (_user == null)
                {
                    Rank_Group.gameObject.SetActive(false);
                }
                else
                {
                    Rank_Group.gameObject.SetActive(true);

                    ProFile_Image.Show(_user.Image_Url);
                    Flag_Image.Country_Code = _user.Country;

                    NickName_Text.text = _user.NickName;

                    // An empty rank timestamp means the owner has no ranking yet, so the rank and
                    // stats texts are hidden instead of showing zeros.
                    if (string.IsNullOrEmpty(TUsers.Instance.Owner_Rank_Update_DateTime) == true)
                    {
                        NoneData_Text.gameObject.SetActive(true);

                        Rank_Text.gameObject.SetActive(false);
                        Level_Text.gameObject.SetActive(false);
                        Win_Text.gameObject.SetActive(false);
                        Times_Text.gameObject.SetActive(false);
                        DateTime_Text.gameObject.SetActive(false);
                    }
                    else
                    {
                        NoneData_Text.gameObject.SetActive(false);

                        Rank_Text.gameObject.SetActive(true);
                        Level_Text.gameObject.SetActive(true);
                        Win_Text.gameObject.SetActive(true);
                        Times_Text.gameObject.SetActive(true);
                        DateTime_Text.gameObject.SetActive(true);

                        // The Owner_* values are the ones copied in by OnRet_LeaderBoard_Datas in
                        // TLeaderBoard_Client.
                        Rank_Text.text = THelper.Print_Rank(TUsers.Instance.Owner_Rank);
                        Level_Text.text = string.Format("<size='32'>Lv</size>{0}", TUsers.Instance.Owner_Level);
                        Win_Text.text = string.Format("<size='20'>Win:</size> {0}", TUsers.Instance.Owner_Win);
                        Times_Text.text = string.Format("<size='20'>Times:</size> {0}", TUsers.Instance.Owner_Times);

                        DateTime_Text.text = THelper.Print_DateTime(TUsers.Instance.Owner_Rank_Update_DateTime);

                    }

                    // The board update time is shown in both branches, even when the owner has no
                    // rank.
                    LeaderBoard_Update_DateTime_Text.text = string.Format("Update Time:     {0}", TLeaderBoard_Datas.Instance.Update_DateTime);

                    // The fade starts only here, so the owner-null branch never darkens the cell.
                    FFader_Time = 0.25f;
                }
            }

            if (FFader_Time > 0)
            {
                // In the frame the fade starts, deltaTime is taken off before the first paint, so
                // that frame is slightly lighter than pure black.
                FFader_Time -= Time.deltaTime;
                if (FFader_Time < 0) FFader_Time = 0;
                FaderColor(FFader_Time);
            }
        }

        void FaderColor(float _t)
        {
            // Maps remaining seconds to a lerp factor: 0.25 s gives 1 (black), 0.125 s gives 0.5,
            // and 0 gives the stored colours.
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
}
