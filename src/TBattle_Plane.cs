/*
 * Drives the battle list screen. Awake finds child controls by name, wires the Challenge, Back and
 * Help buttons, and makes this object the scroller's delegate. Show clears the selection,
 * stretches the panel over its parent minus a 64-unit bottom strip, clears TBattle_Datas, shows
 * the busy window, and asks TBattle_Client for the battle list. When Ret_Battle_Datas arrives,
 * OnEventArgs hides the busy window and reloads the scroller, which then pulls rows from
 * TBattle_Datas through the delegate methods. Row 0 is always a title, followed either by one
 * placeholder row or by one row per entry.
 */
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;
using DG.Tweening;

public class TBattle_Plane : MonoBehaviour, IEnhancedScrollerDelegate
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so Instance is null before Awake and after
    /// destruction.
    /// </summary>
    private static TBattle_Plane FInstance;

    private Button Back_Button;
    private Button Help_Button;
    private Button Challenge_Button;
    private Text Challenge_Button_Text;

    public AudioClip Show_AudioClip;

    private TBattle_Data FSelected_Item;

    EnhancedScroller Scroller;
    private Scrollbar Scrollbar;
    private TBattle_Title_CellView FBattle_Title_CellView_Prefab;
    private TBattle_Index_CellView FBattle_Index_CellView_Prefab;
    private TBattle_NoneData_CellView FBattle_NoneData_CellView_Prefab;
    private RectTransform FContainer_RectTransform;
    //-------------------------------------------------------------------------
    public static TBattle_Plane Instance {
        get { return FInstance; }
    }

    /// <summary>
    /// The setter refreshes the visible cells so they can redraw for the new selection. It needs
    /// Scroller, which Awake assigns.
    /// </summary>
    public TBattle_Data Selected_Item {
        get { return FSelected_Item; }
        set {
            FSelected_Item = value;
            Scroller.RefreshActiveCellViews();
        }
    }
    //-------------------------------------------------------------------------
    private void Awake() {
        FInstance = this;

        Challenge_Button = THelper.GetChild_Component<Button>(this.gameObject, "Challenge_Button", true);
        // Enemy_UId is updated only when an entry is selected, but the scene change always
        // happens; with no selection, GameData keeps its previous Enemy_UId.
        Challenge_Button.onClick.AddListener(delegate {
            TTitle_Manger.Instance.PlaySound(TTitle_Manger.TAudioClip_Ids.Press_Button);
            if (Selected_Item != null) GameData.Instance.Enemy_UId = Selected_Item.UId;
            TCurtainScript.Instance.GoToScene("PlayBoxer", Challenge_Button.transform.position);
        });
        Challenge_Button_Text = THelper.GetChild_Component<Text>(this.gameObject, "Challenge_Button_Text", true);

        Back_Button = THelper.GetChild_Component<Button>(this.gameObject, "Back_Button", true);
        Back_Button.onClick.AddListener(delegate {
            TTitle_Manger.Instance.PlaySound(TTitle_Manger.TAudioClip_Ids.Press_Button);
            TTitle_Manger.Instance.Plane_Id = TTitle_Manger.TPlane_Ids.Logo_Plane;
        });

        Help_Button = THelper.GetChild_Component<Button>(this.gameObject, "Help_Button", true);
        Help_Button.onClick.AddListener(delegate {
            // Records that Help should come back to the battle plane before switching to it.
            THelp_Plane.Plane_Page = TTitle_Manger.TPlane_Ids.Battle_Plane;
            TTitle_Manger.Instance.Plane_Id = TTitle_Manger.TPlane_Ids.Help_Plane;
        });

        Scroller = THelper.GetChild_Component<EnhancedScroller>(this.gameObject, "Scroller", true);
        // Assigned before any ReloadData call, because reloading calls back into GetNumberOfCells,
        // GetCellViewSize and GetCellView.
        Scroller.Delegate = this;
        Scroller.cellViewVisibilityChanged = CellViewVisibilityChanged;
        Scroller.scrollerScrolled = ScrollerScrolled;

        Scrollbar = THelper.GetChild_Component<Scrollbar>(this.gameObject, "Scrollbar", true);
    }

    private void Start() {
        // Subscribed in Start and removed in OnDestroy, so events raised before Start are not
        // seen.
        TEventArgs.OnEventArgs += OnEventArgs;
    }
    private void OnDestroy() {
        TEventArgs.OnEventArgs -= OnEventArgs;
        FInstance = null;
    }
    private void OnEventArgs(TEventArgs e) {
        switch (e.ID) {
            case TEventArgs.IDs.Ret_Battle_Datas:
                TBusy_Window.Instance.Hiden();

                // Reloads from TBattle_Datas with the scroll position at the start, then refreshes
                // the cells already on screen.
                Scroller.ReloadData(0.0f);
                Scroller.RefreshActiveCellViews();
                break;
        }
    }
    //-------------------------------------------------------------------------
    public void Show() {
        // Goes through the property, which refreshes the scroller, so Awake must have run before
        // Show.
        Selected_Item = null;

        RectTransform rt = this.gameObject.GetComponent<RectTransform>();
        rt.anchorMax = new Vector2(1.0f, 1.0f);
        rt.anchorMin = new Vector2(0.0f, 0.0f);
        rt.offsetMax = new Vector2(0.0f, 0.0f);
        // The 64 at the bottom of offsetMin leaves a strip of that height uncovered.
        rt.offsetMin = new Vector2(0.0f, 64.0f);

        this.gameObject.SetActive(true);

        Challenge_Button_Text.text = "Challenge!!!";

        THelper.PlayMusic("bgm/battleplay", 1.0f, 1.0f, true);
        THelper.PlaySound(Show_AudioClip);
        // The list is cleared and reloaded before the request, so while waiting it shows only the
        // title and the no-data row (Count 0 gives 2 cells).
        TBattle_Datas.Instance.Clear();
        TBusy_Window.Instance.Show();
        Scroller.ReloadData(0.0f);
        Scroller.RefreshActiveCellViews();

        TBattle_Client.Instance.Req_Battle_Datas();
    }
    public void Hiden() {
        this.gameObject.SetActive(false);
    }
    private void Update() {
        // Escape behaves exactly like clicking Back, including its sound.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            Back_Button.onClick.Invoke();
        }
    }
    #region Implementation of IEnhancedScrollerDelegate

    // This tells the scroller the number of cells that should have room allocated. This should be the length of your data array.
    public int GetNumberOfCells(EnhancedScroller scroller) {
        // With Count 0 there are 2 cells: the title and the no-data row. With Count 5 there are 6
        // cells, and rows 1 to 5 map to entries 0 to 4.
        if (TBattle_Datas.Instance.Count == 0) return 2;
        return TBattle_Datas.Instance.Count + 1;
    }
    // This tells the scroller what the size of a given cell will be. Cells can have different sizes, even within the same scroller.
    // Use the dataIndex parameter to distinguish between cells.
    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex) {
        // These sizes must choose the same cell type as GetCellView for each index.
        if (dataIndex == 0) return TBattle_Title_CellView.Cell_Hieght;
        if (TBattle_Datas.Instance.Count == 0) return TBattle_NoneData_CellView.Cell_Hieght;
        return TBattle_Index_CellView.Cell_Hieght;
    }
    // This tells the scroller to get the cell view for a specified data index and cell index.
    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex) {
        // Each prefab is loaded from Resources on first use and cached in its field.
        // scroller.GetCellView then supplies a cell built from that prefab.
        if (dataIndex == 0) {
            if (FBattle_Title_CellView_Prefab == null) {
                FBattle_Title_CellView_Prefab = Resources.Load<TBattle_Title_CellView>("cellview/Battle/Battle_Title_CellView");
            }
            TBattle_Title_CellView tt_cell = scroller.GetCellView(FBattle_Title_CellView_Prefab) as TBattle_Title_CellView;
            tt_cell.SetData();
            return tt_cell;
        }
        if (TBattle_Datas.Instance.Count == 0) {
            if (FBattle_NoneData_CellView_Prefab == null) {
                FBattle_NoneData_CellView_Prefab = Resources.Load<TBattle_NoneData_CellView>("cellview/Battle/Battle_NoneData_CellView");
            }
            TBattle_NoneData_CellView nd_cell = scroller.GetCellView(FBattle_NoneData_CellView_Prefab) as TBattle_NoneData_CellView;
            nd_cell.SetData();
            return nd_cell;
        } else {
            // Subtracts 1 because index 0 is the title row.
            TBattle_Data item = TBattle_Datas.Instance.Get_By_Idx(dataIndex - 1);
            if (FBattle_Index_CellView_Prefab == null) {
                FBattle_Index_CellView_Prefab = Resources.Load<TBattle_Index_CellView>("cellview/Battle/Battle_Index_CellView");
            }
            TBattle_Index_CellView cell = scroller.GetCellView(FBattle_Index_CellView_Prefab) as TBattle_Index_CellView;
            cell.SetData(item);
            return cell;
        }
    }

    private void CellViewVisibilityChanged(EnhancedScrollerCellView cellView) {

    }
    /// <summary>
    /// Each scroll only makes sure the Container RectTransform has been looked up and cached.
    /// </summary>
    private void ScrollerScrolled(EnhancedScroller scroller, Vector2 val, float scrollPosition) {
        if (FContainer_RectTransform == null) {
            FContainer_RectTransform = THelper.GetChild_Component<RectTransform>(this.gameObject, "Container", true);
        }
    }
    #endregion
}
