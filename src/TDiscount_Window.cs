/*
 * Shows a full-screen connection-failure message whose one button hides the window and starts a
 * curtain transition to the ExitGame scene. Instance loads the window/Discount_Window prefab from
 * Resources on first access and parents it to the Canvas object. OnDestroy clears the cached
 * instance, so the next access creates a new one. Awake looks up the child widgets that Show then
 * fills in.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class TDiscount_Window : MonoBehaviour
{
    static TDiscount_Window FInstance = null;

    public static TDiscount_Window Instance
    {
        get
        {
            if (FInstance == null)
            {
                GameObject Canvas = THelper.Get_GameObject("Canvas", true);

                TDiscount_Window Prefab = Resources.Load<TDiscount_Window>("window/Discount_Window");
                FInstance = Instantiate(Prefab);
                FInstance.gameObject.transform.SetParent(Canvas.transform);
                // SetParent keeps world position by default, which can change scale under a scaled
                // canvas, so the scale is reset to one.
                FInstance.gameObject.transform.localScale = Vector3.one;
                FInstance.name = "Discount_Window";
            }
            return FInstance;
        }
    }

    Text Message_Text = null;
    Button Exit_Button = null;
    Text Exit_Button_Text = null;

    void Awake()
    {
        Message_Text = THelper.GetChild_Component<Text>(gameObject, "Message_Text", true);
        Exit_Button = THelper.GetChild_Component<Button>(gameObject, "Exit_Button", true);
        Exit_Button_Text = THelper.GetChild_Component<Text>(gameObject, "Exit_Button_Text", true);

        Exit_Button.onClick.AddListener(() =>
        {
            Hiden();
            TCurtainScript.Instance.GoToScene("ExitGame", Exit_Button.transform.position);
        });
    }

    // Use this for initialization
    void Start()
    {
        if (gameObject.activeSelf == false) return;

    }

    void OnDestroy()
    {
        FInstance = null;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Show()
    {
        TBusy_Window.Off();
        RectTransform layout = gameObject.GetComponent<RectTransform>();

        layout.anchorMax = new Vector2(1f, 1f);
        // Anchors at opposite corners with zero offsets stretch the window over its whole parent.
        layout.anchorMin = new Vector2(0f, 0f);
        layout.offsetMax = new Vector2(0, 0);
        layout.offsetMin = new Vector2(0, 0);

        Message_Text.text = "Connect Fault!!!";
        Exit_Button_Text.text = "Exit Game";

        gameObject.SetActive(true);
        // Last sibling so it draws above the other children of the Canvas.
        gameObject.transform.SetAsLastSibling();
    }

    public void Hiden()
    {
        gameObject.SetActive(false);
    }
}
