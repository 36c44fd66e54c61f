/*
 * Runs one boxing match between a computer-driven fighter (Boxer_Fighter0, built from the enemy's
 * GameData stats) and the local player's fighter (Boxer_Fighter1). Start asks for login or
 * challenge data, and OnEventArgs spawns both fighters once the data arrives. Update then turns AI
 * choices and editor keys into button flags and resolves them into animations, moves and guard
 * drain each frame. The fighters call back into On_Punch0 (stamina cost) and On_Punch1 (sound,
 * particle, damage), and On_ko_finish after a knockout. FPunch_Down_Flag is shared by all of
 * these: a KO sets it, and it freezes input and damage until Continue_Play clears it.
 */
using UnityEngine;
using System.Collections.Generic;

public class TPlayBoxer_Manger : MonoBehaviour
{
    /// <summary>
    /// Backing field for Instance: set in Awake and cleared in OnDestroy, so it is null before
    /// Awake and after this manager is destroyed.
    /// </summary>
    static TPlayBoxer_Manger FInstance;
	public static TPlayBoxer_Manger Instance
	{
		get
		{
			return FInstance;
		}
	}

	/// <summary>
	/// Index 0 of a prefab array builds Boxer_Fighter0 and index 1 builds Boxer_Fighter1, so each
	/// array needs at least two entries. The BB array is used for body type 0 and the BW array for
	/// any other body type.
	/// </summary>
	public TBoxer_Fighter[] BB_Fighter_prefab;
	public TBoxer_Fighter[] BW_Fighter_prefab;
	public THit_Particle Hit_Particle_prefab;
	
	/// <summary>
	/// Pool of hit particles: Get_Hit_Particle reuses an inactive entry before creating a new one,
	/// so the list only grows while every existing particle is active.
	/// </summary>
	List<THit_Particle> FHit_Particle_List = new List<THit_Particle> ();

	/// <summary>
	/// Boxer_Fighter0 and Boxer_Fighter1 stay null until Ret_Challenge_Data instantiates them, and
	/// Update skips all fight logic until both exist.
	/// </summary>
	[HideInInspector]
	public TBoxer_Fighter
		Boxer_Fighter0;
	[HideInInspector]
	public TBoxer_Fighter
		Boxer_Fighter1;

	TProFile_Image Player_ProFile_Image0;
	TFlag_Image Player_Flag_Image0;
	
	/// <summary>
	/// Seconds left before the level-up plane is shown: Ret_Update_Challenge sets it to 4, Update
	/// counts it down, and 0 means nothing is pending.
	/// </summary>
	float FShow_Level_Up_Plane_Time;

	/// <summary>
	/// Punch clips are picked by punch type in On_Punch1, and the crowd clip is played there when a
	/// hit drops a fighter's HPoint to 0 or below.
	/// </summary>
	public AudioClip
		Punch_left_AudioClip;
	public AudioClip
		Punch_right_AudioClip;
	public AudioClip
		Punch_uppercut_AudioClip;
	public AudioClip
		Punch_jab_AudioClip;
	public AudioClip
		Crowd_Exultance_AudioClip;

	/// <summary>
	/// Finds the profile and flag images by child name under the "Canvas" object, so both children
	/// must exist there before Start hides them.
	/// </summary>
	void Awake ()
	{
        FInstance = this;
		
		GameObject aCanvas = THelper.Get_GameObject ("Canvas");
		Player_ProFile_Image0 = THelper.GetChild_Component<TProFile_Image> (aCanvas, "Player_ProFile_Image0");
		Player_Flag_Image0 = THelper.GetChild_Component<TFlag_Image> (aCanvas, "Player_Flag_Image0");
	}

	/// <summary>
	/// Removing the handler matches the subscription made in Start, so events raised after this
	/// object is gone no longer reach it.
	/// </summary>
	void OnDestroy ()
	{
		// 移除事件
		TEventArgs.OnEventArgs -= OnEventArgs;
        FInstance = null;
	}

	/// <summary>
	/// Drives setup from network replies: a login reply leads to a challenge-data request, the
	/// challenge data builds both fighters, and a challenge update can arm the level-up timer.
	/// </summary>
	void OnEventArgs (TEventArgs e)
	{
		switch (e.ID) {
		// Sends the same challenge request that Start sends directly when a login already exists,
		// so both paths lead to Ret_Challenge_Data.
		case TEventArgs.IDs.Ret_Login:
			TBattle_Client.Instance.Req_Challenge_Data (GameData.Instance.Enemy_UId);
			break;
		
		case TEventArgs.IDs.Ret_Challenge_Data:
			TBusy_Window.Instance.Hiden ();
			// Fight buttons stay hidden from this point until Start_Combat turns them back on.
			TFighter_Plane.Instance.Button_Groups.gameObject.SetActive (false);
			
			Transform aBoxer_Fighters_Transform = TFighter_Object.Instance.transform;
			if (GameData.Instance.Enemy_Body_Type == 0) {
				Boxer_Fighter0 = Instantiate (BB_Fighter_prefab [0]);
			} else {
				Boxer_Fighter0 = Instantiate (BW_Fighter_prefab [0]);
			}
			Boxer_Fighter0.transform.SetParent (aBoxer_Fighters_Transform);
			Boxer_Fighter0.transform.localPosition = new Vector3 (0, -5.5f, 0);
			Boxer_Fighter0.name = "Boxer_Fighter0";
			Boxer_Fighter0.Body_Type = GameData.Instance.Enemy_Body_Type;
			// Each stat point is divided by 100 to give a rate, so an Enemy_Speed_Point of 150
			// becomes a Speed_Rate of 1.5. Reset runs only after every rate is assigned, and the
			// bar reads the Total_ values after Reset, so keep this order.
			Boxer_Fighter0.Continue_Rate = GameData.Instance.Enemy_Awake_Point / 100f;
			Boxer_Fighter0.Speed_Rate = GameData.Instance.Enemy_Speed_Point / 100f;
			Boxer_Fighter0.HPoint_Rate = GameData.Instance.Enemy_Strength_Point / 100f;
			Boxer_Fighter0.PPoint_Rate = GameData.Instance.Enemy_Physical_Point / 100f;
			Boxer_Fighter0.Restore_Rate = GameData.Instance.Enemy_Agility_Point / 100f;
			Boxer_Fighter0.Punch_Rate = GameData.Instance.Enemy_Force_Point / 100f;
			Boxer_Fighter0.Reset ();
			TPlayer0_Bar.Instance.Show (Boxer_Fighter0.Total_HPoint, Boxer_Fighter0.Total_PPoint, Boxer_Fighter0.Total_Restore_Time);
			
			// The player's own body type and stats build Boxer_Fighter1 the same way, from index 1
			// of the prefab arrays and a local y of -5 instead of -5.5.
			if (GameData.Instance.Body_Type == 0) {				
				Boxer_Fighter1 = Instantiate (BB_Fighter_prefab [1]);
			} else {
				Boxer_Fighter1 = Instantiate (BW_Fighter_prefab [1]);
			}
			Boxer_Fighter1.transform.SetParent (aBoxer_Fighters_Transform);
			Boxer_Fighter1.transform.localPosition = new Vector3 (0, -5f, 0);
			Boxer_Fighter1.name = "Boxer_Fighter1";
			Boxer_Fighter1.Body_Type = GameData.Instance.Body_Type;
			Boxer_Fighter1.Continue_Rate = GameData.Instance.Awake_Point / 100f;
			Boxer_Fighter1.Speed_Rate = GameData.Instance.Speed_Point / 100f;
			Boxer_Fighter1.HPoint_Rate = GameData.Instance.Strength_Point / 100f;
			Boxer_Fighter1.PPoint_Rate = GameData.Instance.Physical_Point / 100f;
			Boxer_Fighter1.Restore_Rate = GameData.Instance.Agility_Point / 100f;
			Boxer_Fighter1.Punch_Rate = GameData.Instance.Force_Point / 100f;
			Boxer_Fighter1.Reset ();
			TPlayer1_Bar.Instance.Show (Boxer_Fighter1.Total_HPoint, Boxer_Fighter1.Total_PPoint, Boxer_Fighter1.Total_Restore_Time);
			
			THelper.PlayMusic ("bgm/crowd_idle");

            TVS_Plane.Instance.Show();
			break;
	
		case TEventArgs.IDs.Ret_Update_Challenge:
			// A level-up reply shows nothing right away. It only starts the 4-second countdown
			// that Update turns into TLevel_Up_Plane.Instance.Show.
			if (GameData.Instance.Level_Up) {
				FShow_Level_Up_Plane_Time = 4f;				
			}
			break;
        }
	}

	// 開始
	void Start ()
	{
		// Shows the banner and the busy window, then picks the request path. The busy window stays
		// up until Ret_Challenge_Data hides it.
		THelper.AdMob_Banner_Show ();

		TBusy_Window.Instance.Show ();
		if (TSend_Cmd.Is_Login ()) {
			TBattle_Client.Instance.Req_Challenge_Data (GameData.Instance.Enemy_UId);
		} else {
			TClient.Instance.Req_Login ();
		}
		
		TFighter_Object.Instance.Show ();
		TFighter_Plane.Instance.Show ();
		Player_ProFile_Image0.Hiden ();
		Player_Flag_Image0.Hiden ();
		// The event handler is attached here and detached in OnDestroy, which pairs the two for
		// the lifetime of this component.
		TEventArgs.OnEventArgs += OnEventArgs;
	}

    void Update()
    {
        if (FShow_Level_Up_Plane_Time > 0f)
        {
			// Counts the level-up delay down and shows the plane once, on the frame it reaches 0.
			// Clamping it to 0 stops the check from firing again.
			FShow_Level_Up_Plane_Time -= Time.deltaTime;
			if (FShow_Level_Up_Plane_Time <= 0f)
            {
				FShow_Level_Up_Plane_Time = 0f;
				TLevel_Up_Plane.Instance.Show();
            }
        }

		// Escape opens the give-up plane unless a KO is pending. The return skips the fight logic
		// for that frame.
		if (!FPunch_Down_Flag && Input.GetKeyDown (KeyCode.Escape)) {
			TFighter_Plane.Instance.Hiden ();
			TFighter_Object.Instance.Hiden ();
			TGiveup_Plane.Instance.Show ();
			return;
		}

		if (Boxer_Fighter0 == null || Boxer_Fighter1 == null) {
			return;
		}
		
		// The fight loop runs only while no KO is pending and the fighter object is active. Pass i
		// = 0 drives the AI fighter and pass i = 1 the human one, and both passes then share the
		// same resolution code below.
		if (!FPunch_Down_Flag && TFighter_Object.Instance.gameObject.activeSelf) {
				for (int i = 0; i < 2; i ++) {
					
					TBoxer_Fighter aBoxer_Fighter, enemy_Boxer_Fighter;
					float hurt_Point, attack_Point;
					
					if (i == 0) {
						//-------------------------AI player-----------------------
						aBoxer_Fighter = Boxer_Fighter0;
						enemy_Boxer_Fighter = Boxer_Fighter1;
						
						// 移動決定
						if (aBoxer_Fighter.PPoint > aBoxer_Fighter.Move_PPoint * 5f) {
							// The AI steps only while its stamina is above five move costs and its
							// Move_Step differs from the enemy's. It waits out Move_Delay_Time and
							// then presses toward the enemy: with AI step 1 and enemy step 0 it
							// presses left. On the next frame the delay is 0, so the else branch
							// restarts it and releases the buttons, making each step a single
							// press followed by a pause.
							if (aBoxer_Fighter.Move_Step != enemy_Boxer_Fighter.Move_Step) {
								if (aBoxer_Fighter.Move_Delay_Time > 0) {
									aBoxer_Fighter.Move_Delay_Time -= Time.deltaTime;
									if (aBoxer_Fighter.Move_Delay_Time <= 0) {
										aBoxer_Fighter.Move_Delay_Time = 0;
										if (aBoxer_Fighter.Move_Step > enemy_Boxer_Fighter.Move_Step) {
											aBoxer_Fighter.Move_Left_Button_Down = true;	
										}
										if (aBoxer_Fighter.Move_Step < enemy_Boxer_Fighter.Move_Step) {
											aBoxer_Fighter.Move_Right_Button_Down = true;
										}
									}
								} else {
									aBoxer_Fighter.Reset_Move_Delay_Time ();				
									aBoxer_Fighter.Move_Left_Button_Down = false;
									aBoxer_Fighter.Move_Right_Button_Down = false;			
								}
							} else {
								aBoxer_Fighter.Move_Left_Button_Down = false;
								aBoxer_Fighter.Move_Right_Button_Down = false;								
							}
						} else {
							aBoxer_Fighter.Move_Left_Button_Down = false;	
							aBoxer_Fighter.Move_Right_Button_Down = false;						
						}
						
						// Guard_Time is a countdown that On_Punch0 can restart through
						// Reset_Guard_Time. The AI keeps its guard up for exactly as long as this
						// countdown is above 0.
						if (aBoxer_Fighter.Guard_Time > 0) {
							aBoxer_Fighter.Guard_Time -= Time.deltaTime;
							if (aBoxer_Fighter.Guard_Time < 0) {
								aBoxer_Fighter.Guard_Time = 0;
							}
						}
						aBoxer_Fighter.Guard_Button_Down = (aBoxer_Fighter.Guard_Time > 0);
						
						// 攻撃決定
						if (aBoxer_Fighter.Fight_Delay_Time > 0) {
							aBoxer_Fighter.Fight_Delay_Time -= Time.deltaTime;
						}					
						// The AI attacks only when it can fight and the enemy can be hurt, and
						// either its fight delay has run out or it has taken two or more hurt
						// counts. Hurt_Times grows by 1 per damaging hit and by 0.5 per blocked or
						// harmless one.
						if (aBoxer_Fighter.Is_Can_Fight && enemy_Boxer_Fighter.Is_Can_Hurt) {
							if (aBoxer_Fighter.Fight_Delay_Time <= 0 || aBoxer_Fighter.Hurt_Times >= 2) {
								aBoxer_Fighter.Reset_Fight_Delay_Time ();
								// Builds the four candidate punches and walks the list backwards,
								// so RemoveAt does not skip the entry after a removed one.
								FAI_Cmd_List.Clear ();
								FAI_Cmd_List.Add (TBoxer_Fighter.TAnime_Status.hook_left);
								FAI_Cmd_List.Add (TBoxer_Fighter.TAnime_Status.hook_right);
								FAI_Cmd_List.Add (TBoxer_Fighter.TAnime_Status.uppercut);
								FAI_Cmd_List.Add (TBoxer_Fighter.TAnime_Status.jab);
								for (int j = FAI_Cmd_List.Count - 1; j >= 0; j--) {	
									hurt_Point = Get_Hurt_Point (aBoxer_Fighter, FAI_Cmd_List [j], enemy_Boxer_Fighter);
									switch (FAI_Cmd_List [j]) {
									case TBoxer_Fighter.TAnime_Status.hook_left:							
										attack_Point = aBoxer_Fighter.Hook_Left_PPoint;								
										break;
									case TBoxer_Fighter.TAnime_Status.hook_right:							
										attack_Point = aBoxer_Fighter.Hook_Right_PPoint;
										break;
									case TBoxer_Fighter.TAnime_Status.jab:							
										attack_Point = aBoxer_Fighter.Jab_PPoint;							
										break;
									case TBoxer_Fighter.TAnime_Status.uppercut:							
										attack_Point = aBoxer_Fighter.Uppercut_PPoint;							
										break;
									default:							
										attack_Point = 0;
										break;
									}
									
									// A punch is dropped if it would deal no damage at the current
									// steps, costs nothing, or costs more stamina than the AI has.
									// If the AI has 8 PPoint and an uppercut costs 10, the
									// uppercut is removed.
									if (hurt_Point == 0 || attack_Point == 0 || aBoxer_Fighter.PPoint < attack_Point) {
										FAI_Cmd_List.RemoveAt (j);
										continue;
									}
								}
								
								// One of the remaining punches is picked uniformly. If none
								// remain, no punch is thrown, but the fight delay has already been
								// restarted.
								if (FAI_Cmd_List.Count > 0) {
									int i_cmd = Random.Range (0, FAI_Cmd_List.Count);
									switch (FAI_Cmd_List [i_cmd]) {
									case TBoxer_Fighter.TAnime_Status.hook_left:							
										aBoxer_Fighter.Hook_Left_Button_Down = true;								
										break;
									case TBoxer_Fighter.TAnime_Status.hook_right:							
										aBoxer_Fighter.Hook_Right_Button_Down = true;
										break;
									case TBoxer_Fighter.TAnime_Status.jab:							
										aBoxer_Fighter.Jab_Button_Down = true;							
										break;
									case TBoxer_Fighter.TAnime_Status.uppercut:							
										aBoxer_Fighter.Uppercut_Button_Down = true;							
										break;
									}
								}
							}
						}							
					} else {
						// -------------------------Human player-----------------------
						aBoxer_Fighter = Boxer_Fighter1;
						enemy_Boxer_Fighter = Boxer_Fighter0;
						// Keyboard input applies only in the editor. Outside it, this branch
						// leaves the human fighter's button flags as they already are.
						if (Application.isEditor) {
							// Debug
							if (Input.GetKeyDown (KeyCode.UpArrow)) {
								// UpArrow throws a random punch. It reuses FAI_Cmd_List, which is
								// safe here because the AI pass of this frame has already finished
								// with the list.
								FAI_Cmd_List.Clear ();
								FAI_Cmd_List.Add (TBoxer_Fighter.TAnime_Status.hook_left);
								FAI_Cmd_List.Add (TBoxer_Fighter.TAnime_Status.hook_right);
								FAI_Cmd_List.Add (TBoxer_Fighter.TAnime_Status.uppercut);
								FAI_Cmd_List.Add (TBoxer_Fighter.TAnime_Status.jab);
								int i_cmd = Random.Range (0, FAI_Cmd_List.Count);
								switch (FAI_Cmd_List [i_cmd]) {
								case TBoxer_Fighter.TAnime_Status.hook_left:							
									aBoxer_Fighter.Hook_Left_Button_Down = true;								
									break;
								case TBoxer_Fighter.TAnime_Status.hook_right:							
									aBoxer_Fighter.Hook_Right_Button_Down = true;
									break;
								case TBoxer_Fighter.TAnime_Status.jab:							
									aBoxer_Fighter.Jab_Button_Down = true;							
									break;
								case TBoxer_Fighter.TAnime_Status.uppercut:							
									aBoxer_Fighter.Uppercut_Button_Down = true;							
									break;
								}
							}
							
							aBoxer_Fighter.Move_Left_Button_Down = Input.GetKey (KeyCode.LeftArrow);	
							aBoxer_Fighter.Move_Right_Button_Down = Input.GetKey (KeyCode.RightArrow);
							
							// The guard is raised on the frame DownArrow goes down and dropped on
							// the frame it comes up, so it stays held in between.
							if (Input.GetKeyDown (KeyCode.DownArrow)) {
								aBoxer_Fighter.Guard_Button_Down = true;
							}
							if (Input.GetKeyUp (KeyCode.DownArrow)) {
								aBoxer_Fighter.Guard_Button_Down = false;
							}
							
							// Key presses are OR-ed in, so a key that is not pressed never clears
							// a punch flag already set this frame.
							aBoxer_Fighter.Hook_Left_Button_Down |= Input.GetKeyDown (KeyCode.Z);
							
							aBoxer_Fighter.Hook_Right_Button_Down |= Input.GetKeyDown (KeyCode.X);
							
							aBoxer_Fighter.Uppercut_Button_Down |= Input.GetKeyDown (KeyCode.S);
							
							aBoxer_Fighter.Jab_Button_Down |= Input.GetKeyDown (KeyCode.A);
						}
					}
					
					// At most one action is started per fighter per frame. Being punched comes
					// first, then guard, hook right, hook left, jab and uppercut, and the guard is
					// lowered only when no button is pressed.
					if (aBoxer_Fighter.Get_Punched_Down) {
						aBoxer_Fighter.Play_Anime (TBoxer_Fighter.TAnime_Status.get_punched);	
					} else {
						if (aBoxer_Fighter.Guard_Button_Down) {
							aBoxer_Fighter.Set_Guard (true);						
						} else if (aBoxer_Fighter.Hook_Right_Button_Down) {
							aBoxer_Fighter.Play_Anime (TBoxer_Fighter.TAnime_Status.hook_right);
						} else if (aBoxer_Fighter.Hook_Left_Button_Down) {
							aBoxer_Fighter.Play_Anime (TBoxer_Fighter.TAnime_Status.hook_left);
						} else if (aBoxer_Fighter.Jab_Button_Down) {
							aBoxer_Fighter.Play_Anime (TBoxer_Fighter.TAnime_Status.jab);
						} else if (aBoxer_Fighter.Uppercut_Button_Down) {
							aBoxer_Fighter.Play_Anime (TBoxer_Fighter.TAnime_Status.uppercut);					
						} else if (aBoxer_Fighter.Is_Guard) {
							aBoxer_Fighter.Set_Guard (false);
						}
					}
					
					// Stamina is charged for a move only when Set_Right_Move or Set_Left_Move
					// returns true. Releasing the button resets that direction.
					if (aBoxer_Fighter.Move_Right_Button_Down) {						
						if (aBoxer_Fighter.Set_Right_Move ()) {
							aBoxer_Fighter.PPoint -= aBoxer_Fighter.Move_PPoint;
						}
					} else {
						aBoxer_Fighter.Reset_Right_Move ();
					}
					if (aBoxer_Fighter.Move_Left_Button_Down) {
						if (aBoxer_Fighter.Set_Left_Move ()) {
							aBoxer_Fighter.PPoint -= aBoxer_Fighter.Move_PPoint;
						}
					} else {
						aBoxer_Fighter.Reset_Left_Move ();
					}

					// Punch and punched flags are cleared every frame so they act as one-frame
					// presses. Move and guard flags are left as set, because they represent held
					// buttons.
					aBoxer_Fighter.Hook_Right_Button_Down = false;
					aBoxer_Fighter.Uppercut_Button_Down = false;
					aBoxer_Fighter.Hook_Left_Button_Down = false;
					aBoxer_Fighter.Jab_Button_Down = false;
					aBoxer_Fighter.Get_Punched_Down = false;
				}
			
			// 掩護ガード
			if (Boxer_Fighter0.HPoint > 10) {
				// Holding the guard drains 1 HP every 0.1 s while HP is above 10, so one second of
				// guarding costs about 10 HP. Because the timer starts at 0, the first point is
				// lost right away, and the drain stops once HP reaches 10 or less.
				if (Boxer_Fighter0.Is_Guard) {
					Boxer_Fighter_Guard_Time0 -= Time.deltaTime;
					if (Boxer_Fighter_Guard_Time0 <= 0) {
						Boxer_Fighter_Guard_Time0 = 0.1f;
						Boxer_Fighter0.HPoint--;
					}
				}
			}
			if (Boxer_Fighter1.HPoint > 10) {
				if (Boxer_Fighter1.Is_Guard) {
					Boxer_Fighter_Guard_Time1 -= Time.deltaTime;
					if (Boxer_Fighter_Guard_Time1 <= 0) {
						Boxer_Fighter_Guard_Time1 = 0.1f;
						Boxer_Fighter1.HPoint--;
					}
				}
			}			
		}
	}
		
	/// <summary>
	/// Returns the first inactive pooled particle, or instantiates and registers a new one. The
	/// caller positions the particle and activates it.
	/// </summary>
	THit_Particle Get_Hit_Particle ()
	{
		THit_Particle aHit_Particle = null;
		for (int i = 0; i < FHit_Particle_List.Count; i++) {
			if (!FHit_Particle_List [i].gameObject.activeSelf) {
				aHit_Particle = FHit_Particle_List [i];
				break;
			}
		}
		if (aHit_Particle == null) {
			aHit_Particle = Instantiate (Hit_Particle_prefab);
			FHit_Particle_List.Add (aHit_Particle);	
		}
		return aHit_Particle;
	}
	
	/// <summary>
	/// Per-fighter guard drain timers used in Update. They start at 0 and are refilled to 0.1 after
	/// each HP point is taken.
	/// </summary>
	float Boxer_Fighter_Guard_Time0;
	float Boxer_Fighter_Guard_Time1;
	
	/// <summary>
	/// Charges the punching fighter's stamina for the punch and records in Hit_Victim_Flag whether
	/// it could pay. On_Punch1 reads that flag before applying damage, so for a given punch this
	/// method has to run first. Inside this method aBoxer_Fighter is the fighter being punched and
	/// enemy_Boxer_Fighter is the sender.
	/// </summary>
	public void On_Punch0 (TBoxer_Fighter _sender, TBoxer_Fighter.TAnime_Status _status)
	{		
		TBoxer_Fighter aBoxer_Fighter, enemy_Boxer_Fighter;
		if (_sender == Boxer_Fighter0) {
			aBoxer_Fighter = Boxer_Fighter1;
			enemy_Boxer_Fighter = Boxer_Fighter0;			
		} else {
			aBoxer_Fighter = Boxer_Fighter0;
			enemy_Boxer_Fighter = Boxer_Fighter1;			
		}
		
		float aAttack_PPoint = 0;
		switch (_status) {
		case TBoxer_Fighter.TAnime_Status.hook_left:
			aAttack_PPoint = _sender.Hook_Left_PPoint;
			break;
		case TBoxer_Fighter.TAnime_Status.hook_right:
			aAttack_PPoint = _sender.Hook_Right_PPoint;
			break;
		case TBoxer_Fighter.TAnime_Status.uppercut:
			aAttack_PPoint = _sender.Uppercut_PPoint;
			break;
		case TBoxer_Fighter.TAnime_Status.jab:
			aAttack_PPoint = _sender.Jab_PPoint;
			break;
		}
		// If the cost can't be paid, stamina is zeroed and the punch will do no damage: with 3
		// PPoint and a jab cost of 5, PPoint becomes 0. Any status other than the four punches
		// costs 0 and always counts as paid.
		if (_sender.PPoint < aAttack_PPoint) {
			_sender.PPoint = 0;
			_sender.Hit_Victim_Flag = false;
		} else {
			_sender.PPoint -= aAttack_PPoint;
			_sender.Hit_Victim_Flag = true;
		}
		
		// Puncher
		if (_sender == Boxer_Fighter1) {
			
			// Victim
			if (aBoxer_Fighter.Is_AI_Guard() || aBoxer_Fighter.Hurt_Times >= 2) {			
			
				if (enemy_Boxer_Fighter.PPoint > enemy_Boxer_Fighter.Uppercut_PPoint) {				 
					aBoxer_Fighter.Reset_Guard_Time ();
				}			 
			}
		}
	}

	/// <summary>
	/// Returns 0 if the victim is guarding with at least a hook-left's worth of stamina. Otherwise
	/// it looks up the attacker's HPoint value for this punch in a table keyed by attacker and
	/// victim Move_Step (-1, 0 or 1). Equal steps allow all four punches, adjacent steps allow only
	/// two, and steps two apart, any other step value, or an attacker that is neither fighter give
	/// 0.
	/// </summary>
	public float Get_Hurt_Point (TBoxer_Fighter _attacker, TBoxer_Fighter.TAnime_Status _status, TBoxer_Fighter _victim)
	{
		if (_victim.Is_Guard && _victim.PPoint >= _victim.Hook_Left_PPoint) {
			return 0;
		}
		float aHurt_Point = 0;
		// Table for the AI fighter. From step 0 against a victim at -1, only hook right and
		// uppercut land, so a hook left there returns 0.
		if (_attacker == Boxer_Fighter0) {
			if (_attacker.Move_Step == -1) {
				if (_victim.Move_Step == -1) {
					switch (_status) {
					case TBoxer_Fighter.TAnime_Status.hook_left:
						aHurt_Point = _attacker.Hook_Left_HPoint;
						break;
					case TBoxer_Fighter.TAnime_Status.hook_right:
						aHurt_Point = _attacker.Hook_Right_HPoint;
						break;
					case TBoxer_Fighter.TAnime_Status.jab:
						aHurt_Point = _attacker.Jab_HPoint;
						break;
					case TBoxer_Fighter.TAnime_Status.uppercut:
						aHurt_Point = _attacker.Uppercut_HPoint;
						break;
					}
				}
				if (_victim.Move_Step == 0) {
					switch (_status) {
					case TBoxer_Fighter.TAnime_Status.hook_left:
						aHurt_Point = _attacker.Hook_Left_HPoint;
						break;
					case TBoxer_Fighter.TAnime_Status.jab:
						aHurt_Point = _attacker.Jab_HPoint;
						break;
					}
				}
			}
			if (_attacker.Move_Step == 0) {
				if (_victim.Move_Step == -1) {
					switch (_status) {
					case TBoxer_Fighter.TAnime_Status.hook_right:
						aHurt_Point = _attacker.Hook_Right_HPoint;
						break;
					case TBoxer_Fighter.TAnime_Status.uppercut:
						aHurt_Point = _attacker.Uppercut_HPoint;
						break;
					}
				}
				if (_victim.Move_Step == 0) {
					switch (_status) {
					case TBoxer_Fighter.TAnime_Status.hook_left:
						aHurt_Point = _attacker.Hook_Left_HPoint;
						break;
					case TBoxer_Fighter.TAnime_Status.jab:
						aHurt_Point = _attacker.Jab_HPoint;
						break;
					case TBoxer_Fighter.TAnime_Status.hook_right:
						aHurt_Point = _attacker.Hook_Right_HPoint;
						break;
					case TBoxer_Fighter.TAnime_Status.uppercut:
						aHurt_Point = _attacker.Uppercut_HPoint;
						break;
					}
				}
				if (_victim.Move_Step == 1) {
					switch (_status) {
					case TBoxer_Fighter.TAnime_Status.hook_left:
						aHurt_Point = _attacker.Hook_Left_HPoint;
						break;
					case TBoxer_Fighter.TAnime_Status.jab:
						aHurt_Point = _attacker.Jab_HPoint;
						break;
					}
				}
			}
			if (_attacker.Move_Step == 1) {
				if (_victim.Move_Step == 0) {
					switch (_status) {
					case TBoxer_Fighter.TAnime_Status.hook_right:
						aHurt_Point = _attacker.Hook_Right_HPoint;
						break;
					case TBoxer_Fighter.TAnime_Status.uppercut:
						aHurt_Point = _attacker.Uppercut_HPoint;
						break;
					}
				}
				if (_victim.Move_Step == 1) {
					switch (_status) {
					case TBoxer_Fighter.TAnime_Status.hook_left:
						aHurt_Point = _attacker.Hook_Left_HPoint;
						break;
					case TBoxer_Fighter.TAnime_Status.hook_right:
						aHurt_Point = _attacker.Hook_Right_HPoint;
						break;
					case TBoxer_Fighter.TAnime_Status.jab:
						aHurt_Point = _attacker.Jab_HPoint;
						break;
					case TBoxer_Fighter.TAnime_Status.uppercut:
						aHurt_Point = _attacker.Uppercut_HPoint;
						break;
					}
				}
			}
		}
		// Table for the human fighter, mirrored from the AI one. From step 0 against a victim at
		// -1, only hook left and jab land.
		if (_attacker == Boxer_Fighter1) {
			if (_attacker.Move_Step == -1) {
				if (_victim.Move_Step == -1) {
					switch (_status) {
					case TBoxer_Fighter.TAnime_Status.hook_left:
						aHurt_Point = _attacker.Hook_Left_HPoint;
						break;
					case TBoxer_Fighter.TAnime_Status.hook_right:
						aHurt_Point = _attacker.Hook_Right_HPoint;
						break;
					case TBoxer_Fighter.TAnime_Status.jab:
						aHurt_Point = _attacker.Jab_HPoint;
						break;
					case TBoxer_Fighter.TAnime_Status.uppercut:
						aHurt_Point = _attacker.Uppercut_HPoint;
						break;
					}
				}
				if (_victim.Move_Step == 0) {
					switch (_status) {
					case TBoxer_Fighter.TAnime_Status.hook_right:
						aHurt_Point = _attacker.Hook_Right_HPoint;
						break;
					case TBoxer_Fighter.TAnime_Status.uppercut:
						aHurt_Point = _attacker.Uppercut_HPoint;
						break;
					}
				}
			}
			if (_attacker.Move_Step == 0) {
				if (_victim.Move_Step == -1) {
					switch (_status) {
					case TBoxer_Fighter.TAnime_Status.hook_left:
						aHurt_Point = _attacker.Hook_Left_HPoint;
						break;
					case TBoxer_Fighter.TAnime_Status.jab:
						aHurt_Point = _attacker.Jab_HPoint;
						break;
					}
				}
				if (_victim.Move_Step == 0) {
					switch (_status) {
					case TBoxer_Fighter.TAnime_Status.hook_left:
						aHurt_Point = _attacker.Hook_Left_HPoint;
						break;
					case TBoxer_Fighter.TAnime_Status.jab:
						aHurt_Point = _attacker.Jab_HPoint;
						break;
					case TBoxer_Fighter.TAnime_Status.hook_right:
						aHurt_Point = _attacker.Hook_Right_HPoint;
						break;
					case TBoxer_Fighter.TAnime_Status.uppercut:
						aHurt_Point = _attacker.Uppercut_HPoint;
						break;
					}
				}
				if (_victim.Move_Step == 1) {
					switch (_status) {
					case TBoxer_Fighter.TAnime_Status.hook_right:
						aHurt_Point = _attacker.Hook_Right_HPoint;
						break;
					case TBoxer_Fighter.TAnime_Status.uppercut:
						aHurt_Point = _attacker.Uppercut_HPoint;
						break;
					}
				}
			}
			if (_attacker.Move_Step == 1) {
				if (_victim.Move_Step == 0) {
					switch (_status) {
					case TBoxer_Fighter.TAnime_Status.hook_left:
						aHurt_Point = _attacker.Hook_Left_HPoint;
						break;
					case TBoxer_Fighter.TAnime_Status.jab:
						aHurt_Point = _attacker.Jab_HPoint;
						break;
					}
				}
				if (_victim.Move_Step == 1) {
					switch (_status) {
					case TBoxer_Fighter.TAnime_Status.hook_left:
						aHurt_Point = _attacker.Hook_Left_HPoint;
						break;
					case TBoxer_Fighter.TAnime_Status.hook_right:
						aHurt_Point = _attacker.Hook_Right_HPoint;
						break;
					case TBoxer_Fighter.TAnime_Status.jab:
						aHurt_Point = _attacker.Jab_HPoint;
						break;
					case TBoxer_Fighter.TAnime_Status.uppercut:
						aHurt_Point = _attacker.Uppercut_HPoint;
						break;
					}
				}
			}
		}
		return aHurt_Point;
	}

	/// <summary>
	/// Plays the punch sound, shows a hit particle only when the AI fighter is the one being
	/// punched, and then resolves damage. Here aBoxer_Fighter is the punched fighter and
	/// enemy_Boxer_Fighter is the sender.
	/// </summary>
	public void On_Punch1 (TBoxer_Fighter _sender, TBoxer_Fighter.TAnime_Status _status)
	{
		TBoxer_Fighter aBoxer_Fighter, enemy_Boxer_Fighter;
		if (_sender == Boxer_Fighter0) {
			aBoxer_Fighter = Boxer_Fighter1;
			enemy_Boxer_Fighter = Boxer_Fighter0;			
		} else {
			aBoxer_Fighter = Boxer_Fighter0;
			enemy_Boxer_Fighter = Boxer_Fighter1;			
		}
		
		switch (_status) {
		case TBoxer_Fighter.TAnime_Status.hook_left:
			THelper.PlaySound (Punch_left_AudioClip);			
			break;
		case TBoxer_Fighter.TAnime_Status.hook_right:
			THelper.PlaySound (Punch_right_AudioClip);
			break;
		case TBoxer_Fighter.TAnime_Status.jab:
			THelper.PlaySound (Punch_jab_AudioClip);									
			break;
		case TBoxer_Fighter.TAnime_Status.uppercut:
			THelper.PlaySound (Punch_uppercut_AudioClip);
			break;
		}
		
		// Hit particle
		if (aBoxer_Fighter == Boxer_Fighter0) {
			THit_Particle aHit_Particle = Get_Hit_Particle ();
			Vector3 aPos = enemy_Boxer_Fighter.transform.position;
			switch (_status) {
			case TBoxer_Fighter.TAnime_Status.hook_left:
				// The particle goes at the sender's position raised 6 units, with a small x offset
				// for each punch type, and is parented under the punched fighter.
				aPos = enemy_Boxer_Fighter.transform.position + new Vector3 (0.24f, 6.0f, 0);
				break;
			case TBoxer_Fighter.TAnime_Status.hook_right:
				aPos = enemy_Boxer_Fighter.transform.position + new Vector3 (0.05f, 6.0f, 0);
				break;
			case TBoxer_Fighter.TAnime_Status.jab:
				aPos = enemy_Boxer_Fighter.transform.position + new Vector3 (-0.31f, 6.0f, 0);
				break;
			case TBoxer_Fighter.TAnime_Status.uppercut:
				aPos = enemy_Boxer_Fighter.transform.position + new Vector3 (-0.14f, 6.0f, 0);
				break;
			}
			aHit_Particle.transform.SetParent (aBoxer_Fighter.transform);
			aHit_Particle.transform.position = aPos;
			aHit_Particle.gameObject.SetActive (true);
		}
		
		// Victim
		// 防御判定
		if (!aBoxer_Fighter.Is_Guard || aBoxer_Fighter.PPoint < aBoxer_Fighter.Hook_Left_PPoint) {
			// Damage is checked only when the victim's guard would not block it, using the same
			// test as the start of Get_Hurt_Point.
			float hurt_Point = Get_Hurt_Point (enemy_Boxer_Fighter, _status, aBoxer_Fighter);
			// Damage lands only if no KO is pending, the lookup is nonzero, and the sender paid
			// the stamina in On_Punch0. Anything else adds 0.5 to the victim's Hurt_Times, so two
			// such punches count like one real hit toward the AI's threshold of 2.
			if (!FPunch_Down_Flag && hurt_Point != 0 && enemy_Boxer_Fighter.Hit_Victim_Flag) {
				aBoxer_Fighter.HPoint -= hurt_Point;
				// Reaching 0 HP or below sets FPunch_Down_Flag, plays the KO animation and stops
				// the attacker's animation. It also stops bar charging and hides the buttons until
				// Continue_Play.
				if (aBoxer_Fighter.HPoint <= 0) {
					THelper.PlaySound (Crowd_Exultance_AudioClip);
					
					FPunch_Down_Flag = true;
					aBoxer_Fighter.Play_Anime (TBoxer_Fighter.TAnime_Status.ko);
					enemy_Boxer_Fighter.Stop_Anime ();
					TPlayer0_Bar.Instance.Charging_Flag = false;
					TPlayer1_Bar.Instance.Charging_Flag = false;
					TFighter_Plane.Instance.Button_Groups.gameObject.SetActive (false);
				} else {
					// On a normal hit the victim's hurt count rises and the attacker's resets to
					// 0. The victim plays get_punched on the next Update, and a zeroed
					// Fight_Delay_Time lets an AI victim counterattack without waiting.
					aBoxer_Fighter.Hurt_Times++;			
					enemy_Boxer_Fighter.Hurt_Times = 0;
					aBoxer_Fighter.Get_Punched_Down = true;
					aBoxer_Fighter.Fight_Delay_Time = 0;
				}
			} else {
				aBoxer_Fighter.Hurt_Times += 0.5f;
			}
		}
	}	

	/// <summary>
	/// True from a KO until Continue_Play. While it is set, Update skips input and the fight loop,
	/// Escape is ignored, and On_Punch1 deals no damage.
	/// </summary>
	bool FPunch_Down_Flag = false;
	
	/// <summary>
	/// Hides the fight and opens the KO plane with the index (0 or 1) of the knocked-out fighter
	/// and that fighter's Continue_Point.
	/// </summary>
	public void On_ko_finish (TBoxer_Fighter _sender)
	{
		TFighter_Plane.Instance.Hiden ();
		TFighter_Object.Instance.Hiden ();				
		if (_sender == Boxer_Fighter0) {
			TKO_Plane.Instance.Show (0, Boxer_Fighter0.Continue_Point);
		} else {
			TKO_Plane.Instance.Show (1, Boxer_Fighter1.Continue_Point);
		}
	}

	/// <summary>
	/// Scratch list shared by the AI choice and the editor UpArrow shortcut. Each user clears it
	/// before filling it.
	/// </summary>
	List<TBoxer_Fighter.TAnime_Status> FAI_Cmd_List = new List<TBoxer_Fighter.TAnime_Status> ();

	/// <summary>
	/// Resumes after a knockdown. Each fighter first gets stamina in proportion to the countdown:
	/// with Total_PPoint 100, Total_Restore_Time 10 and Countdown_Number 4, that is +40. Each bar's
	/// PPoint is then raised to at least half its total.
	/// </summary>
	public void Continue_Play ()
	{
		FPunch_Down_Flag = false;
		TFighter_Plane.Instance.Button_Groups.gameObject.SetActive (true);
		TPlayer0_Bar.Instance.Charging_Flag = true;
		TPlayer1_Bar.Instance.Charging_Flag = true;
		
		Boxer_Fighter0.PPoint += Boxer_Fighter0.Total_PPoint * TKO_Plane.Instance.Countdown_Number / Boxer_Fighter0.Total_Restore_Time;
		if (TPlayer0_Bar.Instance.PPoint < TPlayer0_Bar.Instance.Total_PPoint * 0.5f)
        {
			TPlayer0_Bar.Instance.PPoint = TPlayer0_Bar.Instance.Total_PPoint * 0.5f;		
        }
		Boxer_Fighter1.PPoint += Boxer_Fighter1.Total_PPoint * TKO_Plane.Instance.Countdown_Number / Boxer_Fighter1.Total_Restore_Time;
		if (TPlayer1_Bar.Instance.PPoint < TPlayer1_Bar.Instance.Total_PPoint * 0.5f)
        {
			TPlayer1_Bar.Instance.PPoint = TPlayer1_Bar.Instance.Total_PPoint * 0.5f;		
        }

		TFighter_Object.Instance.Show ();
		TFighter_Plane.Instance.Show ();
		
		// The fighter that was knocked down gets its down count raised to n and HP rerolled
		// between Total*0.75^(n-1) and Total*0.75^n: 100 to 75 for a total of 100 on the first
		// knockdown, 75 to 56.25 on the second. Its Continue_Point drops by 5 to 19 but never
		// below 20. The other fighter's HP is raised to at least Total*0.75^(its n+2), which is
		// 56.25% when it has never been down.
		if (TKO_Plane.Instance.PlayerNo == 0) {
			Boxer_Fighter0.Punch_Down_Time++;
			Boxer_Fighter0.HPoint = Random.Range (Boxer_Fighter0.Total_HPoint * Mathf.Pow (0.75f, Boxer_Fighter0.Punch_Down_Time - 1), Boxer_Fighter0.Total_HPoint * Mathf.Pow (0.75f, Boxer_Fighter0.Punch_Down_Time));
            Boxer_Fighter0.Continue_Point -= Random.Range(5, 20);
            if(Boxer_Fighter0.Continue_Point < 20)
            {
                Boxer_Fighter0.Continue_Point = 20;
            }
			float hp = Boxer_Fighter1.Total_HPoint * Mathf.Pow (0.75f, Boxer_Fighter1.Punch_Down_Time + 2);
			if (Boxer_Fighter1.HPoint < hp) {
				Boxer_Fighter1.HPoint = hp;
			}
		}
		if (TKO_Plane.Instance.PlayerNo == 1) {
			Boxer_Fighter1.Punch_Down_Time++;
			float hp = Boxer_Fighter0.Total_HPoint * Mathf.Pow (0.75f, Boxer_Fighter0.Punch_Down_Time + 2);
			if (Boxer_Fighter0.HPoint < hp) {
				Boxer_Fighter0.HPoint = hp;
			}
			Boxer_Fighter1.HPoint = Random.Range (Boxer_Fighter1.Total_HPoint * Mathf.Pow (0.75f, Boxer_Fighter1.Punch_Down_Time - 1), Boxer_Fighter1.Total_HPoint * Mathf.Pow (0.75f, Boxer_Fighter1.Punch_Down_Time));
            Boxer_Fighter1.Continue_Point -= Random.Range(5, 20);
            if(Boxer_Fighter1.Continue_Point < 20)
            {
                Boxer_Fighter1.Continue_Point = 20;
            }
		}
		
		// Both fighters are reset after their HP and stamina are set, and only then is the KO
		// plane hidden.
		Boxer_Fighter0.Reset ();
		Boxer_Fighter1.Reset ();
		TKO_Plane.Instance.Hiden ();		
	}
	
	public void Fault_Play ()
	{
	}
		
	/// <summary>
	/// Starts the fight: turns on the buttons, takes both fighters out of idle, and restarts the
	/// AI's fight delay so it does not attack on the first frame. The enemy's profile image and
	/// flag are filled only if TUsers returns that user; otherwise they stay hidden as Start left
	/// them.
	/// </summary>
	public void Start_Combat ()
	{
		TFighter_Plane.Instance.Button_Groups.gameObject.SetActive (true);
		Boxer_Fighter0.Idle_Flag = false;
		Boxer_Fighter0.Reset_Fight_Delay_Time ();
		Boxer_Fighter1.Idle_Flag = false;
		
		TUser aUser = TUsers.Instance.Get (GameData.Instance.Enemy_UId);
		if (aUser != null) {
			Player_ProFile_Image0.Show (aUser.Image_Url);
			Player_Flag_Image0.Country_Code = aUser.Country;
		}
	}
}
