/*
 * Fixed-height scroller cell that shows a "None Data.." message, set once in Start. SetData only
 * raises a flag, and the cell shows no entry data.
 */
using UnityEngine;
using EnhancedUI.EnhancedScroller;
using UnityEngine.UI;

public class TBattle_NoneData_CellView : EnhancedScrollerCellView
{
    public const float Cell_Hieght = 520f;

    private Text None_Data_Image_Text;
    private bool FUpdate_Flag;
    
    public TBattle_NoneData_CellView()
    {
    }

    void Awake()
    {
        None_Data_Image_Text = THelper.GetChild_Component<Text>(this.gameObject, "None_Data_Image_Text", true);
        this.cellIdentifier = "TBattle_NoneData_CellView";
    }
    // Use this for initialization
    void Start()
    {
        this.None_Data_Image_Text.text = "None Data..";
    }

    void Update()
    {
    }

    public void SetData()
    {
        FUpdate_Flag = true;
    }
}
