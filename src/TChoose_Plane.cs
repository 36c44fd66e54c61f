/*
 * Runs the body-type choice screen. Show sets GameData.Body_Type to -1, restores both player
 * buttons to their first sprite, and enables all buttons. Clicking a player sets Body_Type to 0 or
 * 1, shows that player's second sprite, disables every button, and starts a one-second countdown.
 * When Update runs the countdown out, it shows the busy window and sends the body type and current
 * points through TLevel_Client.Req_Update_Point. The Ret_Update_Point event then hides the busy
 * window and switches to the plane stored in Plane_Page.
 */
using UnityEngine;
using UnityEngine.UI;

public class TChoose_Plane : MonoBehaviour
{
    private static TChoose_Plane FInstance;
    /// <summary>
    /// Must be set to the plane to open next before the Ret_Update_Point reply is handled.
    /// </summary>
    public static TTitle_Manger.TPlane_Ids Plane_Page;

    /// <summary>
    /// Each array needs at least two sprites: index 0 is shown by Show and index 1 after that
    /// player is clicked.
    /// </summary>
    public Sprite[] Player_Sprite0_ary;
    public Sprite[] Player_Sprite1_ary;

    public AudioClip Show_AudioClip;
    public AudioClip Player0_AudioClip;
    public AudioClip Player1_AudioClip;

    Button Player0_Button;
    Button Player1_Button;
    Image Player0_Name_Image;
    Image Player1_Name_Image;

    Button Back_Button;

    /// <summary>
    /// Seconds left before the choice is sent; 0 or less means no countdown is running.
    /// </summary>
    float FUpdate_Choose_Time;
    //-------------------------------------------------------------------------
    public static TChoose_Plane Instance {
        get { return FInstance; }
    }

    private void Awake() {
        FInstance = this;

        // Subscribed for the object's whole lifetime, which is why OnEventArgs ignores events
        // while the plane is inactive.
        TEventArgs.OnEventArgs += OnEventArgs;

        Back_Button = THelper.GetChild_Component<Button>(this.gameObject, "Back_Button", true);
        Back_Button.onClick.AddListener(delegate {
            // Resets to -1, the same "no choice" value that Show sets.
            GameData.Instance.Body_Type = -1;
            TTitle_Manger.Instance.Plane_Id = TTitle_Manger.TPlane_Ids.Logo_Plane;
        });

        Player0_Button = THelper.GetChild_Component<Button>(this.gameObject, "Player0_Button", true);
        Player0_Button.onClick.AddListener(delegate {
            GameData.Instance.Body_Type = 0;
            Player0_Button.GetComponent<Image>().sprite = Player_Sprite0_ary[1];
            // Disabling all three buttons blocks a second choice or leaving during the countdown;
            // Escape also checks Back_Button.interactable.
            Player0_Button.interactable = false;
            Player1_Button.interactable = false;
            Back_Button.interactable = false;

            THelper.PlaySound(Player0_AudioClip);

            FUpdate_Choose_Time = 1.0f;
        });
        Player1_Button = THelper.GetChild_Component<Button>(this.gameObject, "Player1_Button", true);
        Player1_Button.onClick.AddListener(delegate {
            GameData.Instance.Body_Type = 1;
            Player1_Button.GetComponent<Image>().sprite = Player_Sprite1_ary[1];
            Player0_Button.interactable = false;
            Player1_Button.interactable = false;
            Back_Button.interactable = false;

            THelper.PlaySound(Player1_AudioClip);

            FUpdate_Choose_Time = 1.0f;
        });

        Player0_Name_Image = THelper.GetChild_Component<Image>(this.gameObject, "Player0_Name_Image", true);
        Player1_Name_Image = THelper.GetChild_Component<Image>(this.gameObject, "Player1_Name_Image", true);
    }

    private void OnDestroy() {
        TEventArgs.OnEventArgs -= OnEventArgs;
        FInstance = null;
    }

    // Use this for initialization
    private void Start() {

    }

    private void OnEventArgs(TEventArgs e) {
        // Skips events while the plane is hidden, so another screen's Ret_Update_Point cannot
        // switch planes from here.
        if (!this.gameObject.activeSelf) return;

        switch (e.ID) {
            case TEventArgs.IDs.Ret_Update_Point: {
                    TBusy_Window.Instance.Hiden();

                    TTitle_Manger.Instance.Plane_Id = Plane_Page;
                    break;
                }
        }
    }
    // Update is called once per frame
    private void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            // Escape does nothing while Back is disabled, from a player click until Show runs
            // again.
            if (Back_Button.interactable) Back_Button.onClick.Invoke();
        } else {
            // The countdown runs only on frames without an Escape press. For example, after a
            // click sets 1.0, at 60 frames per second the request fires about 60 frames later,
            // exactly once.
            if (FUpdate_Choose_Time > 0.0f) {
                FUpdate_Choose_Time -= Time.deltaTime;
                if (FUpdate_Choose_Time <= 0.0f) {
                    TBusy_Window.Instance.Show();

                    TLevel_Client.Instance.Req_Update_Point(GameData.Instance.Body_Type, GameData.Instance.Strength_Point, GameData.Instance.Speed_Point, GameData.Instance.Physical_Point, GameData.Instance.Agility_Point, GameData.Instance.Force_Point, GameData.Instance.Awake_Point);

                    // Setting exactly 0 clears any negative remainder and stops the countdown, so
                    // the request is not sent again.
                    FUpdate_Choose_Time = 0.0f;
                }
            }
        }
    }
    //-------------------------------------------------------------------------
    public void Show() {
        RectTransform rt = this.gameObject.GetComponent<RectTransform>();
        rt.anchorMax = new Vector2(1.0f, 1.0f);
        rt.anchorMin = new Vector2(0.0f, 0.0f);
        rt.offsetMax = new Vector2(0.0f, 0.0f);
        rt.offsetMin = new Vector2(0.0f, 64.0f);

        this.gameObject.SetActive(true);

        THelper.PlayMusic("bgm/choose", 1.0f, 1.0f, false);
        THelper.PlaySound(Show_AudioClip);

        GameData.Instance.Body_Type = -1;

        Player0_Button.GetComponent<Image>().sprite = Player_Sprite0_ary[0];
        Player1_Button.GetComponent<Image>().sprite = Player_Sprite1_ary[0];

        Player0_Button.interactable = true;
        Player1_Button.interactable = true;
        Back_Button.interactable = true;
    }
    public void Hiden() {
        this.gameObject.SetActive(false);
    }
}
