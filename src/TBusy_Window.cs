/*
 * Provides a full-screen busy overlay with the same twelve-image rotating spinner. The static
 * Instance property creates it on first access from a resource prefab placed under the canvas. Off
 * only hides an existing overlay and never creates one. OnDestroy clears the cached reference, so
 * the next access builds a fresh copy.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TBusy_Window : MonoBehaviour
{
    static TBusy_Window FInstance;
    public static TBusy_Window Instance {
        get {
            if (FInstance == null) {
                GameObject _canvas = THelper.Get_GameObject("Canvas", true);
                TBusy_Window _prefab = Resources.Load<TBusy_Window>("Window/Busy_Window");
                FInstance = Instantiate(_prefab);
                FInstance.gameObject.transform.SetParent(_canvas.transform);
                FInstance.gameObject.transform.localScale = Vector3.one;
                FInstance.name = "Busy_Window";
            }

            return FInstance;
        }
    }

    /// <summary>
    /// Does nothing if no overlay has been created, so calling it early does not load the prefab.
    /// </summary>
    public static void Off() {
        if (FInstance == null)
            return;

        FInstance.gameObject.SetActive(false);
    }

    private Image[] Loading_Image_ary = new Image[12];

    // Use this for initialization
    void Awake () {
        for (int i = 0; i < 12; i++)
            Loading_Image_ary[i] =THelper.GetChild_Component<Image>(gameObject, string.Format("Loading_Image{0}",i),true);

    }
    
    void OnDestroy() {
        FInstance = null;
    }
    
    void Start () {
	
	}
	
	void Update () {
        // Same stepping as the smaller spinner: one full turn per second.
        int _index = (int)(Time.time*12);
        for (int i = 0; i < 12; i++)
            Loading_Image_ary[(_index+i)%12].color= Color.Lerp(Color.black, Color.white, i/12.0f);

	}

    public void Show() {
        // Stretches to fill the parent with zero offsets, then moves to last sibling so it draws
        // above the other canvas children.
        RectTransform _rect_transform =gameObject.GetComponent<RectTransform>();
        _rect_transform.anchorMax = new Vector2(1,1);
        _rect_transform.anchorMin = new Vector2(0,0);
        _rect_transform.offsetMax = new Vector2(0,0);
        _rect_transform.offsetMin = new Vector2(0,0);
        _rect_transform.anchoredPosition =Vector2.zero;
        gameObject.SetActive(true);
        gameObject.transform.SetAsLastSibling();
    }

    public void Hiden() {
        gameObject.SetActive(false);
    }
}
