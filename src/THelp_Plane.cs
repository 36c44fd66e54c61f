/*
 * Shows the help screen and returns to whichever screen opened it: a caller stores its own plane
 * id in the static Plane_Page before switching to the help plane, and the back button switches
 * back to that stored id.
 */
using UnityEngine;
using UnityEngine.UI;

public class THelp_Plane : MonoBehaviour{

    private static THelp_Plane FInstance = null;
    public static THelp_Plane Instance
    {
        get{ return FInstance; }
    }

    private Button Back_Button;

    /// <summary>
    /// Static so it can be set before this screen exists; if never set, it holds the enum's default
    /// value.
    /// </summary>
    public static TTitle_Manger.TPlane_Ids Plane_Page;
	
	private void Awake()
    {
        FInstance = this;

        Back_Button = THelper.GetChild_Component<Button>(gameObject, "Back_Button");
        Back_Button.onClick.AddListener
        (
            () =>
            {
                TTitle_Manger.Instance.PlaySound(TTitle_Manger.TAudioClip_Ids.Press_Button);
                TTitle_Manger.Instance.Plane_Id = Plane_Page;
            }
        );
    }

	// Use this for initialization
	void Start()
    {
    }
	
	// Update is called once per frame
	void Update()
    {
        
	}

    public void Hiden()
    {
        this.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Stretches the panel over its parent, leaving 64 units free at the bottom, then starts the
    /// looping help music.
    /// </summary>
    public void Show()
    {
        // Zero All...
        RectTransform TempRectTransform = this.gameObject.GetComponent<RectTransform>();
        TempRectTransform.anchorMax = new Vector2(1f, 1f);  // 1,1;
        TempRectTransform.anchorMin = new Vector2(0f, 0f);  // 0,0;
        TempRectTransform.offsetMax = new Vector2(0f, 0f);   // 0,0;
        TempRectTransform.offsetMin = new Vector2(0f, 64f);   // 0,64;

        this.gameObject.SetActive(true);

        THelper.PlayMusic("bgm/help", 1.0f, 1.0f, true);
    }
}
