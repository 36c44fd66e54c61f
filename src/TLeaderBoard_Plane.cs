/*
 * Drives the leaderboard screen: it lists ranked entries from the shared TLeaderBoard_Datas in an
 * EnhancedScroller and returns to the logo screen on Back or Escape. Show reloads the scroller
 * from data already held in TLeaderBoard_Datas and sets FMoveDir, which Update consumes on the
 * next frame to jump the view. The delegate methods build the rows: row 0 is a title, followed by
 * either a single placeholder when Total_CC is 0 or one row per rank.
 */
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;

public class TLeaderBoard_Plane : MonoBehaviour, IEnhancedScrollerDelegate
{
    private static TLeaderBoard_Plane FInstance;
    public static TLeaderBoard_Plane Instance
    {
        get { return FInstance; }
    }

    private UnityEngine.UI.Button Back_Button;

    private EnhancedScroller Scroller;
    private Scrollbar Scrollbar;

    private TLeaderBoard.TLeaderBoard_Title_CellView FLeaderBoard_Title_CellView_Prefab;
    private TLeaderBoard_NoneData_CellView FLeaderBoard_NoneData_CellView_Prefab;
    private TLeaderBoard_Index_CellView FLeaderBoard_Index_CellView_Prefab;

    private void Awake()
    {
        FInstance = this;

        Back_Button = THelper.GetChild_Component<UnityEngine.UI.Button>(gameObject, "Back_Button");
        Back_Button.onClick.AddListener
        (
            () =>
            {
                TTitle_Manger.Instance.PlaySound(TTitle_Manger.TAudioClip_Ids.Press_Button);
                TTitle_Manger.Instance.Plane_Id = TTitle_Manger.TPlane_Ids.Logo_Plane;
            }
        );

        Scroller = THelper.GetChild_Component<EnhancedScroller>(gameObject, "Scroller");
        Scroller.Delegate = this;
        Scroller.cellViewVisibilityChanged = CellViewVisibilityChanged;
        Scroller.scrollerScrolled = ScrollerScrolled;

        Scrollbar = THelper.GetChild_Component<Scrollbar>(gameObject, "Scrollbar");
        

    }

    private void OnDestroy()
    {
        FInstance = null;
    }

    private void Start()
    {
    }

    /// <summary>
    /// Pending scroll request: a negative value jumps to the first row, a positive value to data
    /// index Count - 1, and 0 means nothing is pending.
    /// </summary>
    private int FMoveDir;

    private bool FReload_Flag;

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Back_Button.onClick.Invoke();
            return;
        }

        // The jump is applied here, on a frame after Show's ReloadData, and the field is reset to
        // 0 so each request is carried out once.
        if (FMoveDir != 0)
        {
            if (FMoveDir > 0)
            {
                // The final true argument makes the jump use the scroller's loop-jump option; the
                // immediate tween moves the view without animation.
                Scroller.JumpToDataIndex((TLeaderBoard_Datas.Instance.Count - 1), 0f, 0f, true, EnhancedScroller.TweenType.immediate);
            }
            else
            {
                Scroller.JumpToDataIndex(0, 0f, 0f, true, EnhancedScroller.TweenType.immediate);
            }

            FMoveDir = 0;
        }
    }

    public void Show()
    {
        // Zero All...
        RectTransform TempRectTransform = this.gameObject.GetComponent<RectTransform>();
        TempRectTransform.anchorMax = new Vector2(1f, 1f);  // 1,1;
        TempRectTransform.anchorMin = new Vector2(0f, 0f);  // 0,0;
        TempRectTransform.offsetMax = new Vector2(0f, 0f);   // 0,0;
        TempRectTransform.offsetMin = new Vector2(0f, 64f);   // 0,64;


        this.gameObject.SetActive(true);

        Scroller.ReloadData();
        // Requests a jump to the top, carried out in the next Update.
        FMoveDir = -1;
        Scroller.RefreshActiveCellViews();

        THelper.PlayMusic("bgm/leaderboard", 0f, 1.0f, true);
    }

    public void Hiden()
    {
        this.gameObject.SetActive(false);
    }

    #region IEnhancedScrollerDelegate
    /// <summary>
    /// Row count is Total_CC plus the title row, or 2 (title plus placeholder) when Total_CC is 0;
    /// for example, 10 entries give 11 rows.
    /// </summary>
    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        if (TLeaderBoard_Datas.Instance.Total_CC == 0)
        {
            return 2;
        }
        else
        {
            return TLeaderBoard_Datas.Instance.Total_CC + 1;
        }
    }

    /// <summary>
    /// Must agree with GetNumberOfCells and GetCellView on which row is title, placeholder or
    /// entry.
    /// </summary>
    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        if (dataIndex == 0)
        {
            return TLeaderBoard.TLeaderBoard_Title_CellView.Cell_Hieght;
        }

        if (TLeaderBoard_Datas.Instance.Total_CC == 0)
        {
            return TLeaderBoard_NoneData_CellView.Cell_Hieght;
        }

        return TLeaderBoard_Index_CellView.Cell_Hieght;
    }

    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        if (dataIndex == 0)
        {
            // Prefabs are loaded from Resources on first use and cached, so later calls reuse the
            // same prefab.
            if (FLeaderBoard_Title_CellView_Prefab == null)
            {
                FLeaderBoard_Title_CellView_Prefab = Resources.Load<TLeaderBoard.TLeaderBoard_Title_CellView>("cellview/LeaderBoard/Title_CellView");
            }

            TLeaderBoard.TLeaderBoard_Title_CellView CellView = scroller.GetCellView(FLeaderBoard_Title_CellView_Prefab) as TLeaderBoard.TLeaderBoard_Title_CellView;

            CellView.SetData();

            return CellView;
        }
        else
        {
            if (TLeaderBoard_Datas.Instance.Total_CC == 0)
            {
                if (FLeaderBoard_NoneData_CellView_Prefab == null)
                {
                    FLeaderBoard_NoneData_CellView_Prefab = Resources.Load<TLeaderBoard_NoneData_CellView>("cellview/LeaderBoard/NoneData_CellView");
                }

                TLeaderBoard_NoneData_CellView NoneData_CellView = scroller.GetCellView(FLeaderBoard_NoneData_CellView_Prefab) as TLeaderBoard_NoneData_CellView;

                NoneData_CellView.SetData();

                return NoneData_CellView;
            }

            // Because row 0 is the title, the data index is passed straight through as the rank:
            // dataIndex 1 fetches the entry for rank 1.
            TLeaderBoard_Data Data = TLeaderBoard_Datas.Instance.Get_By_Rank(dataIndex);

            if (FLeaderBoard_Index_CellView_Prefab == null)
            {
                FLeaderBoard_Index_CellView_Prefab = Resources.Load<TLeaderBoard_Index_CellView>("cellview/LeaderBoard/Index_CellView");
            }

            TLeaderBoard_Index_CellView CellView = scroller.GetCellView(FLeaderBoard_Index_CellView_Prefab) as TLeaderBoard_Index_CellView;

            CellView.SetData(Data);

            return CellView;
        }


    }

    private void CellViewVisibilityChanged(EnhancedScrollerCellView cellView)
    {
    }

    private void ScrollerScrolled(EnhancedScroller scroller, Vector2 val, float scrollPosition)
    {
    }

    #endregion IEnhancedScrollerDelegate
}
