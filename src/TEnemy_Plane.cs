/*
 * Drives the opponent-selection screen: it lists opponents in an EnhancedScroller, lets the player
 * pick one or leave the choice empty, and starts the match scene with the chosen opponent. Show
 * clears the shared opponent list, shows a busy window and sends a request. The Ret_Enemy_Datas
 * event then brings control back to OnEventArgs, which reloads the scroller and enables Challenge
 * only when opponents exist. The scroller pulls rows through the delegate methods: row 0 is always
 * a title, and the rest is either one placeholder or one row per opponent. Awake must run before
 * Show or Selected_Item is used, since both touch the scroller.
 */
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;

public class TEnemy_Plane : MonoBehaviour, IEnhancedScrollerDelegate
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null whenever no screen instance is alive.
    /// </summary>
    private static TEnemy_Plane FInstance;
    public static TEnemy_Plane Instance
    {
        get { return FInstance; }
    }

    private UnityEngine.UI.Button Back_Button;

    private UnityEngine.UI.Button Help_Button;

    private Button Challenge_Button;
    private UnityEngine.UI.Text Challenge_Button_Text;

    public AudioClip Show_AudioClip;

    private TBattle_Data FSelected_Item;
    public TBattle_Data Selected_Item
    {
        get { return FSelected_Item; }
        // Assigning refreshes the visible cell views so rows redraw after the selection changes;
        // it needs Scroller, which Awake sets.
        set
        {
            FSelected_Item = value;
            Scroller.RefreshActiveCellViews();
        }
    }

    private EnhancedScroller Scroller;
    private UnityEngine.UI.Scrollbar Scrollbar;

    private TEnemy_Title_CellView FEnemy_Title_CellView_Prefab;
    private TEnemy_Index_CellView FEnemy_Index_CellView_Prefab;
    private TBattle_NoneData_CellView FBattle_NoneData_CellView_Prefab;

    private RectTransform FContainer_RectTransform;

    private void Awake()
    {
        FInstance = this;

        Challenge_Button = THelper.GetChild_Component<Button>(gameObject, "Challenge_Button");
        Challenge_Button.onClick.AddListener
        (
            () =>
            {
                TTitle_Manger.Instance.PlaySound(TTitle_Manger.TAudioClip_Ids.Press_Button);

                // With no opponent picked, a random one is drawn. Random.Range(int,int) excludes
                // the upper bound, so with 5 opponents it yields 0..4. With 0 opponents
                // Random_Item is expected to be null, and Enemy_UId keeps its previous value.
                if (Selected_Item != null)
                {
                    GameData.Instance.Enemy_UId = Selected_Item.UId;
                }
                else
                {
                    TBattle_Data Random_Item = TBattle_Datas.Instance.Get_By_Idx(Random.Range(0, TBattle_Datas.Instance.Count));
                    if (Random_Item != null)
                    {
                        GameData.Instance.Enemy_UId = Random_Item.UId;
                    }

                }

                // Enemy_UId is set above before the scene change is requested, and the transition
                // starts from the Challenge button's screen position.
                TCurtainScript.Instance.GoToScene("PlayBoxer", Challenge_Button.transform.position);
            }
        );
        Challenge_Button_Text = THelper.GetChild_Component<Text>(gameObject, "Challenge_Button_Text");

        Back_Button = THelper.GetChild_Component<UnityEngine.UI.Button>(gameObject, "Back_Button");
        Back_Button.onClick.AddListener
        (
            () =>
            {
                TTitle_Manger.Instance.PlaySound(TTitle_Manger.TAudioClip_Ids.Press_Button);
                TTitle_Manger.Instance.Plane_Id = TTitle_Manger.TPlane_Ids.Logo_Plane;
            }
        );

        Help_Button = THelper.GetChild_Component<UnityEngine.UI.Button>(gameObject, "Help_Button");
        Help_Button.onClick.AddListener
        (
            () =>
            {
                // Records this screen as the page the help screen's back button returns to; it
                // must be set before switching planes.
                THelp_Plane.Plane_Page = TTitle_Manger.TPlane_Ids.Enemy_Plane;
                TTitle_Manger.Instance.Plane_Id = TTitle_Manger.TPlane_Ids.Help_Plane;
            }
        );

        Scroller = THelper.GetChild_Component<EnhancedScroller>(gameObject, "Scroller");
        // From here on the scroller calls GetNumberOfCells, GetCellViewSize and GetCellView on
        // this instance to build its rows.
        Scroller.Delegate = this;
        Scroller.cellViewVisibilityChanged = CellViewVisibilityChanged;
        Scroller.scrollerScrolled = ScrollerScrolled;

        Scrollbar = THelper.GetChild_Component<Scrollbar>(gameObject, "Scrollbar");
    }

    private void Start()
    {
        // Subscribed in Start and removed in OnDestroy, so a destroyed screen stops receiving
        // responses.
        TEventArgs.OnEventArgs += OnEventArgs;
    }

    private void OnDestroy()
    {
        TEventArgs.OnEventArgs -= OnEventArgs;

        FInstance = null;
    }

    private void OnEventArgs(TEventArgs e)
    {
        switch (e.ID)
        {
            case TEventArgs.IDs.Ret_Enemy_Datas:
                {
                    TBusy_Window.Instance.Hiden();

                    // ReloadData(0) rebuilds the rows from the now-filled list and puts the scroll
                    // position back at the top.
                    Scroller.ReloadData(0);

                    Scroller.RefreshActiveCellViews();

                    // Challenge is enabled only when at least one opponent came back.
                    Challenge_Button.interactable = TBattle_Datas.Instance.Count > 0;
                }
                break;
        }
    }

    public void Show()
    {
        // Clears any earlier pick, so Challenge falls back to a random opponent until the player
        // selects one.
        Selected_Item = null;

        // Zero All...
        RectTransform TempRectTransform = this.gameObject.GetComponent<RectTransform>();
        TempRectTransform.anchorMax = new Vector2(1f, 1f);  // 1,1;
        TempRectTransform.anchorMin = new Vector2(0f, 0f);  // 0,0;
        TempRectTransform.offsetMax = new Vector2(0f, 0f);   // 0,0;
        TempRectTransform.offsetMin = new Vector2(0f, 64f);   // 0,64;

        this.gameObject.SetActive(true);

        Challenge_Button_Text.text = "Challenge!!!";

        THelper.PlayMusic("bgm/enemy", 1f, 1.0f, true);
        THelper.PlaySound(Show_AudioClip);

        // Emptying the list first makes the reload below show only the title and placeholder rows
        // while the request is pending.
        TBattle_Datas.Instance.Clear();

        TBusy_Window.Instance.Show();
        Scroller.ReloadData();
        Scroller.RefreshActiveCellViews();
        // The answer arrives later as a Ret_Enemy_Datas event, handled in OnEventArgs, which hides
        // the busy window shown above.
        TBattle_Client.Instance.Req_Enemy_Datas();
    }

    public void Hiden()
    {
        this.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // Escape runs the Back button's handler, returning to the logo screen.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Back_Button.onClick.Invoke();
            return;
        }
    }

    #region IEnhancedScrollerDelegate
    /// <summary>
    /// Row 0 is the title. An empty list still yields 2 rows (title plus placeholder); 3 opponents
    /// yield 4 rows.
    /// </summary>
    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        if (TBattle_Datas.Instance.Count == 0)
        {
            return 2;
        }
        else
        {
            return TBattle_Datas.Instance.Count + 1;
        }
    }

    /// <summary>
    /// Sizes follow the same row layout as GetNumberOfCells and GetCellView, so all three must stay
    /// in step.
    /// </summary>
    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        if (dataIndex == 0)
        {
            return TEnemy_Title_CellView.Cell_Hieght;
        }

        if (TBattle_Datas.Instance.Count == 0)
        {
            return TBattle_NoneData_CellView.Cell_Hieght;
        }

        return TEnemy_Index_CellView.Cell_Hieght;
    }

    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        if (dataIndex == 0)
        {
            // Each prefab is loaded from Resources on first use and cached in its field; the
            // scroller then builds views from that cached prefab.
            if (FEnemy_Title_CellView_Prefab == null)
            {
                FEnemy_Title_CellView_Prefab = Resources.Load<TEnemy_Title_CellView>("cellview/Enemy/Enemy_Title_CellView");
            }

            TEnemy_Title_CellView CellView = scroller.GetCellView(FEnemy_Title_CellView_Prefab) as TEnemy_Title_CellView;

            CellView.SetData();

            return CellView;
        }
        else
        {
            if (TBattle_Datas.Instance.Count == 0)
            {
                if (FBattle_NoneData_CellView_Prefab == null)
                {
                    FBattle_NoneData_CellView_Prefab = Resources.Load<TBattle_NoneData_CellView>("cellview/Battle/Battle_NoneData_CellView");
                }

                TBattle_NoneData_CellView NoneData_CellView = scroller.GetCellView(FBattle_NoneData_CellView_Prefab) as TBattle_NoneData_CellView;

                NoneData_CellView.SetData();

                return NoneData_CellView;
            }

            // Rows are shifted by one for the title row: dataIndex 1 shows list index 0, dataIndex
            // 3 shows list index 2.
            TBattle_Data Data = TBattle_Datas.Instance.Get_By_Idx(dataIndex - 1);

            if (FEnemy_Index_CellView_Prefab == null)
            {
                FEnemy_Index_CellView_Prefab = Resources.Load<TEnemy_Index_CellView>("cellview/Enemy/Enemy_Index_CellView");
            }

            TEnemy_Index_CellView CellView = scroller.GetCellView(FEnemy_Index_CellView_Prefab) as TEnemy_Index_CellView;

            CellView.SetData(Data);

            return CellView;
        }
    }

    private void CellViewVisibilityChanged(EnhancedScrollerCellView cellView)
    {
    }

    private void ScrollerScrolled(EnhancedScroller scroller, Vector2 val, float scrollPosition)
    {

        // The Container transform is looked up once, on the first scroll, and kept in the field
        // afterwards.
        if (FContainer_RectTransform == null)
        {
            FContainer_RectTransform = THelper.GetChild_Component<RectTransform>(gameObject, "Container");
        }
    }

    #endregion IEnhancedScrollerDelegate
}
