/*
 * Shows the versus panel before a fight, with the owner on one side and the opponent named by
 * GameData.Enemy_UId on the other. The panel starts hidden. Show fills both sides and activates
 * it. The OnAnime_ callbacks play the swing and match sounds, and the last one starts combat and
 * hides the panel again.
 */
using UnityEngine;
using UnityEngine.UI;

public class TVS_Plane : MonoBehaviour {
	private TProFile_Image ProFile_Image0;
	private TFlag_Image Flag_Image0;
	private Text NickName_Text0;
	private Text Level_Text0;

	private TProFile_Image ProFile_Image1;
	private TFlag_Image Flag_Image1;
	private Text NickName_Text1;
	private Text Level_Text1;

	private Image Winner_Plane;
	private TProFile_Image ProFile_Image;
	private TFlag_Image Flag_Image;
	private Text Info_Text0;
	private Text Info_Text1;

	private static TVS_Plane FInstance=null;

	public AudioClip Start_Match_AudioClip;
	public AudioClip Swing_AudioClip;
	
	public static TVS_Plane Instance{
		get{ return FInstance; }
	}
	
	private void Awake(){
		FInstance = this;
		ProFile_Image0 = THelper.GetChild_Component<TProFile_Image>(gameObject,"ProFile_Image0",true);
		Flag_Image0    = THelper.GetChild_Component<TFlag_Image>(gameObject,"Flag_Image0",true);
		NickName_Text0 = THelper.GetChild_Component<Text>(gameObject,"NickName_Text0",true);
		Level_Text0    = THelper.GetChild_Component<Text>(gameObject,"Level_Text0",true);

		ProFile_Image1 = THelper.GetChild_Component<TProFile_Image>(gameObject,"ProFile_Image1",true);
		Flag_Image1    = THelper.GetChild_Component<TFlag_Image>(gameObject,"Flag_Image1",true);
		NickName_Text1 = THelper.GetChild_Component<Text>(gameObject,"NickName_Text1",true);
		Level_Text1    = THelper.GetChild_Component<Text>(gameObject,"Level_Text1",true);

	}
	// Use this for initialization
	void Start () {
		// Awake has already looked up the child components, so Show can still fill them while the
		// panel is inactive.
		Hiden ();
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void Show(){
		ProFile_Image0.Show(TUsers.Instance.Owner.Image_Url);
		Flag_Image0.Country_Code = TUsers.Instance.Owner.Country;
		NickName_Text0.text      = TUsers.Instance.Owner.NickName;
		// The size tag draws "Lv" smaller than the number that follows it, so level 5 shows a
		// small "Lv" then 5.
		Level_Text0.text         = string.Format("<size='32'>Lv</size>{0}",GameData.Instance.Level);

		// If no user matches the id, the right side keeps whatever text and images it showed
		// before.
		var lcEnemyUser = TUsers.Instance.Get(GameData.Instance.Enemy_UId);

		if (lcEnemyUser != null) {
			ProFile_Image1.Show(lcEnemyUser.Image_Url);
			Flag_Image1.Country_Code = lcEnemyUser.Country;
			NickName_Text1.text      = lcEnemyUser.NickName;
			Level_Text1.text         = string.Format("<size='32'>Lv</size>{0}",GameData.Instance.Enemy_Level);
		}
		
		gameObject.SetActive (true);
	}

	public void Hiden(){
		gameObject.SetActive (false);
	}

	void OnAnime_Start(){
		THelper.PlaySound(Swing_AudioClip);
	}
	
	void OnAnime_Start_match(){
		THelper.PlaySound(Start_Match_AudioClip);
	}

	void OnAnime_Finish(){
		// Combat starts before the panel is turned off.
		TPlayBoxer_Manger.Instance.Start_Combat();
		gameObject.SetActive (false);
	}
}
