/*
 * Shows a level-up banner with the current GameData level, placed last among its siblings so it
 * draws on top; Start hides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class TLevel_Up_Plane : MonoBehaviour {

	private static TLevel_Up_Plane FInstance = null;
	
	public static TLevel_Up_Plane Instance {
		get { return FInstance; }
	}

	private Text Info_Text;

	public AudioClip Start_Match_AudioClip, Swing_AudioClip;

	void Awake() {
		FInstance = this;

		this.Info_Text = THelper.GetChild_Component<Text> (gameObject, "Info_Text", true);
	}
	
	void Start () {
		this.Hiden ();
	}
	
	void Update () {
	}

	public void Show() {
		this.Info_Text.text = string.Format ("Congratulations to Level {0}!!!", GameData.Instance.Level);
		gameObject.transform.SetAsLastSibling ();
		gameObject.SetActive (true);
	}

	public void Hiden (){
		gameObject.SetActive (false);
	}

	/// <summary>
	/// The OnAnime methods are not called within this class; OnAnime_Finish starts combat before it
	/// hides the banner.
	/// </summary>
	void OnAnime_Start () {
		THelper.PlaySound (this.Swing_AudioClip);
	}

	void OnAnime_Show () {
		THelper.PlaySound (this.Start_Match_AudioClip);
	}

	void OnAnime_Finish () {
		TPlayBoxer_Manger.Instance.Start_Combat ();
		gameObject.SetActive (false);
	}
}
