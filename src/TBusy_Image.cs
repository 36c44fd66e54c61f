/*
 * Animates twelve child images as a spinner by rotating a black-to-white gradient across them, and
 * shows or hides itself.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TBusy_Image : MonoBehaviour
{

	private Image[] Loading_Image_ary = new Image[12];

	// Use this for initialization
	void Awake () {
        for (int i = 0; i < 12; i++)
            Loading_Image_ary[i] =THelper.GetChild_Component<Image>(gameObject, string.Format("Loading_Image{0}",i),true);

    }
	void Start () {
	
	}
	
	void Update () {
        // Advances one image every twelfth of a second; at Time.time 0.5, image 6 is black and
        // image 5 nearest white.
        int _index = (int)(Time.time*12);
        for (int i = 0; i < 12; i++)
            Loading_Image_ary[(_index+i)%12].color= Color.Lerp(Color.black, Color.white, i/12.0f);

	}

    public void Show() {
        gameObject.SetActive(true);
    }

    public void Hiden() {
        gameObject.SetActive(false);
    }
}
