/*
 * A leaderboard scroller cell that shows a fixed placeholder message: it finds its child Text in
 * Awake and writes the message in Start, which Unity runs afterwards.
 */
using DG.Tweening;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using Facebook.Unity;

using System.IO.Compression;

using UnityEngine.Advertisements;
using UnityEngine;
using UnityEngine.UI;

public class TLeaderBoard_NoneData_CellView : EnhancedScrollerCellView
{
    public const float Cell_Hieght = 520;

    private Text None_Data_Image_Text;
    private bool FUpdate_Flag = false;

    private void Awake()
    {
        None_Data_Image_Text = THelper.GetChild_Component<Text>(gameObject, "None_Data_Image_Text", true);
        // The scroller uses this identifier to recycle this view apart from other cell types.
        cellIdentifier = "TLeaderBoard_NoneData_CellView";
    }

    private void Start()
    {
        None_Data_Image_Text.text = "None Data..";
    }


    private void Update()
    {

    }
    public void SetData()
    {
        FUpdate_Flag = true;
    }
}
