/*
 * Shows the second player's HP and point bars, both found as TBar children in Awake. After Show,
 * Update refills the point bar each frame while Charging_Flag is set. Unlike the first player's
 * bar, writing PPoint sets the bar directly with no glide.
 */
using UnityEngine;

public class TPlayer1_Bar : MonoBehaviour {
	private static TPlayer1_Bar FInstance;
	public static TPlayer1_Bar Instance{
		get{ return FInstance; }
	}
	[HideInInspector]
	public bool Charging_Flag;
	private float FCharging_time;
	private TBar Player1_HP_Bar;
	private TBar Player1_PP_Bar;

	private UnityEngine.UI.Image Gloves_Image;
	public Sprite[] Gloves_Sprite_ary;

	private void Awake(){
		FInstance = this;
		Player1_HP_Bar = THelper.GetChild_Component<TBar>(gameObject, "Player1_HP_Bar", true);
		Player1_PP_Bar = THelper.GetChild_Component<TBar>(gameObject, "Player1_PP_Bar", true);
		Gloves_Image   = THelper.GetChild_Component<UnityEngine.UI.Image>(gameObject, "Gloves_Image", true);
	}
	private void OnDestroy(){
		FInstance = null;
	}

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if (Charging_Flag == true && Player1_PP_Bar.Point < Player1_PP_Bar.Total_Point) {
			// Fills the whole total over FCharging_time seconds, so a total of 100 with 2 seconds
			// adds 50 per second.
			Player1_PP_Bar.Point+=Player1_PP_Bar.Total_Point*Time.deltaTime/FCharging_time;
		}
	}

	public void Show(float _hpoint,float _ppoint,float _charging_time){
		Charging_Flag = true;
		FCharging_time = _charging_time;
		Player1_HP_Bar.Show(_hpoint,true);
		Player1_PP_Bar.Show(_ppoint,true);
		// Body type 0 picks the first sprite, and any other value picks the second.
		if (GameData.Instance.Body_Type == 0) {
			Gloves_Image.sprite = Gloves_Sprite_ary[0];
		} else {
			Gloves_Image.sprite = Gloves_Sprite_ary[1];
		}
	}

	public float HPoint{
		set{ Player1_HP_Bar.Point = value; }
		get{ return Player1_HP_Bar.Point;  }
	}

	public float PPoint{
		set{ Player1_PP_Bar.Point = value; }
		get{ return Player1_PP_Bar.Point;  }
	}

	public float Total_PPoint{
		get{ return Player1_PP_Bar.Total_Point; }
	}
}
