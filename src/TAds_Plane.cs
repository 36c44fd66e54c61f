/*
 * Reserves a strip along the top of its parent, with a height of THelper.AD_Height, and exposes
 * the live instance through a static accessor.
 */
using UnityEngine;

public class TAds_Plane : MonoBehaviour {
    static TAds_Plane FInstance = null;
    public static TAds_Plane Instance
    {
        get { return FInstance; }
    }

	// Use this for initialization
	void Start () {
        FInstance = this;
        // A zero height hides the strip. Otherwise the anchors pin it to the parent's top edge,
        // and offsetMin extends it AD_Height units down.
        if (-THelper.AD_Height == 0)
        {
            gameObject.SetActive(false);
        }
        else
        {            
            RectTransform layout = gameObject.GetComponent<RectTransform>();

            layout.anchorMax = new Vector2(1f, 1f);
            layout.anchorMin = new Vector2(0f, 1f);
            layout.offsetMax = new Vector2(0, 0);
            layout.offsetMin = new Vector2(0, -THelper.AD_Height);
        }
    }

    void OnDestroy()
    {
        FInstance = null;
    }

    // Update is called once per frame
    void Update () {
	
	}
}
