/*
 * Drives the first player's HP bar and a point value that glides to each new target instead of
 * jumping. Show must run first, because it sets the total, the refill time and the glide speed
 * FShow_PPoint. After that, each PPoint write starts a timed glide that Update advances frame by
 * frame. While Charging_Flag is set, Update also refills toward the total.
 */
using UnityEngine;

public class TPlayer0_Bar : MonoBehaviour {
	private static TPlayer0_Bar FInstance;
	public static TPlayer0_Bar Instance{
		get{ return FInstance; }
	}
	[HideInInspector]
	public bool Charging_Flag;
	private float FFatigue_time;
	private TBar Player0_HP_Bar;
	private float FPPoint;
	private float FFrom_PPoint = 1.0f;
	private float FTo_PPoint   = 1.0f;
	private float FPPoint_Value_Time0;
	private float FPPoint_Value_Time1;
	private float FTotal_PPoint;
	public float Total_HPoint{
		get{ return Player0_HP_Bar.Total_Point; }
	}
	private float FShow_PPoint;

	public Sprite[] Gloves_Sprite_ary;
	private UnityEngine.UI.Image Gloves_Image;

	private  void Awake(){
		FInstance = this;
		Player0_HP_Bar = THelper.GetChild_Component<TBar>(gameObject, "Player0_HP_Bar", true);
		Gloves_Image = THelper.GetChild_Component<UnityEngine.UI.Image>(gameObject, "Gloves_Image", true);
	}
	private void OnDestroy(){
		FInstance = null;
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if (FPPoint_Value_Time1 > 0.0f) {
			FPPoint_Value_Time1 -= Time.deltaTime;
			if (FPPoint_Value_Time1 < 0.0f) {
				FPPoint_Value_Time1 = 0.0f;
			}
			// Progress runs from 0 to 1 as Time1 counts down to zero. The int cast makes the shown
			// value move in whole steps.
			FPPoint = (int)Mathfx.linear(FFrom_PPoint,FTo_PPoint,(1.0f - FPPoint_Value_Time1/FPPoint_Value_Time0));
		}

		// The check uses the target, not the gliding value. The total refills over FFatigue_time
		// seconds, so a total of 200 with a time of 4 gives 50 per second.
		if (Charging_Flag == true && FTo_PPoint < FTotal_PPoint) {
			PPoint += FTotal_PPoint*(Time.deltaTime/FFatigue_time);
		}
	}

	public void Show(float _hpoint,float _ppoint,float _fatigue_time){
		Charging_Flag = true;
		FFatigue_time = _fatigue_time;
		float lDefaultWidth   = 0.625f;
		float lWidthHeightRate= (float)Screen.width/(float)Screen.height;
		// On a 16:9 screen this gives 800*0.625/1.778, about 281.25. FShow_PPoint takes the
		// smaller of that and the total and acts as points per second of glide.
		float lRealWidth      = 800.0f*lDefaultWidth/lWidthHeightRate;

		FPPoint       = FFrom_PPoint = FTo_PPoint = FTotal_PPoint = _ppoint;
		FShow_PPoint  = Mathf.Min(FPPoint,lRealWidth);
		Player0_HP_Bar.Show(_hpoint,true);

		if(GameData.Instance.Enemy_Body_Type==0){
			Gloves_Image.sprite = Gloves_Sprite_ary[0];
		} else{
			Gloves_Image.sprite = Gloves_Sprite_ary[1];
		}
	}
	
	public float HPoint{
		set{ Player0_HP_Bar.Point = value; }
		get{ return Player0_HP_Bar.Point;  }
	}
	
	public float PPoint{
		set{ 
			FFrom_PPoint = FPPoint;
			FTo_PPoint = Mathf.Clamp(value,0.0f,FTotal_PPoint);
			// The glide duration is distance divided by speed. A drop of 100 at 281.25 takes about
			// 0.36 seconds.
			FPPoint_Value_Time0 = FPPoint_Value_Time1 = Mathf.Abs(FFrom_PPoint - FTo_PPoint)/FShow_PPoint;
		}
		// Returns the target, which may still be ahead of the value being shown.
		get{ return FTo_PPoint;  }
	}

	public float Total_PPoint{
		get{ return FTotal_PPoint; }
	}
}
