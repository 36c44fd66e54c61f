/*
 * Shows a give-up dialog. Awake wires Retry to bring back the fight controls and the fighters and
 * hide the dialog, and Cancel to curtain back to the Title scene. Show plays the give-up sound and
 * stretches the panel below the ad strip.
 */
using UnityEngine;
using UnityEngine.UI;

public class TGiveup_Plane : MonoBehaviour {
	
	private static TGiveup_Plane FInstance = null;

	public static TGiveup_Plane Instance {
		get { return FInstance; }
	}

	private Button Retry_Button, Cancel_Button;

	public AudioClip Giveup_AudioClip;

	void Awake() {
		FInstance = this;

		this.Retry_Button = THelper.GetChild_Component<Button> (gameObject, "Retry_Button", true);
		this.Retry_Button.onClick.AddListener (() => {
			TFighter_Plane.Instance.Show ();
			TFighter_Object.Instance.Show ();
			Hiden ();
		});

		this.Cancel_Button = THelper.GetChild_Component<Button> (gameObject, "Cancel_Button", true);
		this.Cancel_Button.onClick.AddListener (() => {
			// Both buttons are disabled first, so further clicks cannot start a second scene
			// change.
			this.Retry_Button.interactable = false;
			this.Cancel_Button.interactable = false;
			TCurtainScript.Instance.GoToScene ("Title", this.Cancel_Button.transform.position);
		});

		// Hiding here keeps the dialog off until Show, and Instance is already set for that call.
		Hiden ();
	}
	
	void Start () {
	}
	
	void Update () {
	}

	void OnDestroy() {
		FInstance = null;
	}

	public void Show () {
        THelper.PlaySound(this.Giveup_AudioClip);

        RectTransform _rect = this.gameObject.GetComponent <RectTransform> ();
        _rect.anchoredPosition = Vector2.zero;
        _rect.anchorMax = new Vector2 (1f, 1.0f);
        _rect.anchorMin = new Vector2 (0.0f, 0.0f);
		_rect.offsetMax = new Vector2 (0, -THelper.AD_Height);
		_rect.offsetMin = new Vector2 (0, 0);
		this.gameObject.SetActive (true);
	}
	
	public void Hiden () {
		this.gameObject.SetActive (false);
	}
}
