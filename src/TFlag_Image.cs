/*
 * Shows a country flag sprite on the attached UI Image. Setting Country_Code lowercases the code,
 * takes the sprite from a static cache shared by every instance or loads it from Resources under
 * flags/, and then activates the object; Hiden deactivates it again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class TFlag_Image:MonoBehaviour {
	/// <summary>
	/// Keyed by lowercased code; only sprites that loaded get added, so a missing flag is looked up
	/// in Resources again on every assignment.
	/// </summary>
	static Dictionary<string,Sprite> Flags_Sprite_List=new Dictionary<string,Sprite>();
	Image FSelf_Image;
	string FCountry_Code;
	public string Country_Code { get{return FCountry_Code;} set{
		FCountry_Code=value; //不能去下列if里面而应该放在下面,不然会有部分数据为null.
		// Before Awake has found the Image, only the raw value is stored, and nothing is
		// lowercased or shown.
		if(this.FSelf_Image) {
			//---以下片语为先尝试从容器里拿,如无再从硬盘里加载.
			FCountry_Code=value.ToLower();
			Sprite _spr=null;
			if(Flags_Sprite_List.TryGetValue(FCountry_Code,out _spr)) {
				FSelf_Image.sprite=_spr;
			}else{
				_spr=Resources.Load<Sprite>("flags/"+value.ToLower());
				if(_spr!=null) { //先加入容器,才接后显示.
					Flags_Sprite_List.Add(FCountry_Code,_spr);
					FSelf_Image.sprite=_spr;
				}
			}
			//---以上上面片语为先尝试从容器里拿,如无再从硬盘里加载.
			this.gameObject.SetActive(true);		
		}//if(this.FSelf_Image);
	} } //Country_Code
	//----------------------------------------------
	void Awake() {
		FSelf_Image=this.GetComponent<Image>();
	}

	// Use this for initialization
	void Start () {	
	}
	
	// Update is called once per frame
	void Update () {	
	}
	public void Hiden() {
		this.gameObject.SetActive(false);
	}
} //TFlag_Image;
