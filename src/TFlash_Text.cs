/*
 * Pulses the attached Text's colour: each Flash_Time cycle fades in from black, holds the colour
 * captured in Start or set through color, then fades back to black.
 */
using UnityEngine;
using UnityEngine.UI;
public class TFlash_Text:MonoBehaviour {
	public float Flash_Time=2.0f;
	Text Self_Text;
	Color FColor;
	//---------------------------------------------.
	void Awake() {
		Self_Text=this.GetComponent<Text>();		
	}
	// Use this for initialization
	void Start () {
		// A colour set through color before Start runs is overwritten here.
		FColor=Self_Text.color;
	}
	private float Temp_Flash_Time;
	public Color color { get{return FColor;} set{FColor=value;}} //有时会不对,需设置一个副本供暗使用.
	// Update is called once per frame
	void Update () {
		//---这里的算法是让时间先减少,再从Flash_Time开始循环计算当前百分比.
		if(Temp_Flash_Time>=0.0f) {		  //大于0表示,还没有显示完.
			Temp_Flash_Time-=Time.deltaTime;
			if(Temp_Flash_Time<0.0f) {
				Temp_Flash_Time+=Flash_Time;
			}
		}
		// _per runs from 1 down to 0 each cycle; with Flash_Time 2, 1.5 s left gives 0.75, so the
		// first and last 0.5 s blend from and to black.
		float _per=Temp_Flash_Time/Flash_Time;
		if(_per > 0.75f) {
			Self_Text.color=Color.Lerp(Color.black,this.FColor,(1.0f-_per)*4.0f);
		}else if(_per<0.25f){
			Self_Text.color=Color.Lerp(Color.black,this.FColor,(_per)*4.0f);
		}else{
			Self_Text.color=this.FColor;
		}
	} //Update;
} //TFlash_Text;
