/*
 * Runs the knockdown screen. Show records which side is down, picks sprites by body type, restarts
 * a 10-second count and turns on that side's charging button. Each Update drains and fills the
 * active charging bar, using random simulated presses for side 0 and mouse or Up-arrow presses for
 * side 1. A full bar starts a 2-second prepare phase that ends in TPlayBoxer_Manger.Continue_Play,
 * while a count that reaches zero shows the result and the Retry and Cancel buttons. Both buttons
 * run ShowBanner, which waits until a banner has been up for 5 seconds before changing scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TKO_Plane : MonoBehaviour {

	// 再挑戦ボタンの画像（青ボクサー登場と、チャレンジャー登場で切り替わる）
	public Sprite[] Retry_Button_Sprite_ary;

	// 背景画像
	public Sprite[] Fighter0_KO_Sprite_ary, Fighter1_KO_Sprite_ary;

	// カウントの効果音
	public AudioClip[] Countdown_AudioClip_ary;

	// カウントの画像
	public Sprite[] Countdown_Sprite_ary;

	// KO,Won!の画像
	public Sprite[] KO_Sprite_ary;

	// Prepare to fight!の画像
	public Sprite Prepare_to_fight_sprite;

	private static TKO_Plane FInstance = null;
	
	public static TKO_Plane Instance {
		get { return FInstance; }
	}

	private Image Background_Image, Countdown_Image;

	public Sprite[] Charging_Button_Sprite_ary;

	private TBar Charging_Bar0, Charging_Bar1;
	private Image Charging_Button_Image0, Charging_Button_Image1;

	public AudioClip Prepare_to_fight_AudioClip;

	private Button Retry_Button, Cancel_Button;

	private Image Winner_Plane;
	private TProFile_Image ProFile_Image;
	private TFlag_Image Flag_Image;
	private Text Info_Text0, Info_Text1;

	public AudioClip Winner_AudioClip, Loser_AudioClip;

	void Awake() {
		FInstance = this;

		this.Background_Image = THelper.GetChild_Component<Image> (gameObject, "Background_Image", true);
		this.Countdown_Image = THelper.GetChild_Component<Image> (gameObject, "Countdown_Image", true);
		
		this.Charging_Bar0 = THelper.GetChild_Component<TBar> (gameObject, "Charging_Bar0", true);
		this.Charging_Button_Image0 = THelper.GetChild_Component<Image> (gameObject, "Charging_Button_Image0", true);

		this.Charging_Bar1 = THelper.GetChild_Component<TBar> (gameObject, "Charging_Bar1", true);
		this.Charging_Button_Image1 = THelper.GetChild_Component<Image> (gameObject, "Charging_Button_Image1", true);

		this.Retry_Button = THelper.GetChild_Component<Button> (gameObject, "Retry_Button", true);
		this.Retry_Button.onClick.AddListener (() => {
			if (this.FPlayerNo == 0) {
				GameData.Instance.Enemy_UId = 0;
			}
            StartCoroutine(this.ShowBanner("PlayBoxer"));
		});

		this.Cancel_Button = THelper.GetChild_Component<Button> (gameObject, "Cancel_Button", true);
		this.Cancel_Button.onClick.AddListener (() => {
            StartCoroutine(this.ShowBanner("Title"));
		});

		this.Winner_Plane = THelper.GetChild_Component<Image>(gameObject, "Winner_Plane", true);
		this.ProFile_Image =  THelper.GetChild_Component<TProFile_Image>(gameObject, "ProFile_Image", true);
		this.Flag_Image = THelper.GetChild_Component<TFlag_Image>(gameObject, "Flag_Image", true);
		this.Info_Text0 = THelper.GetChild_Component<Text> (gameObject, "Info_Text0", true);
		this.Info_Text1 = THelper.GetChild_Component<Text> (gameObject, "Info_Text1", true);
	}
	
	// Use this for initialization
	void Start () {

        this.Winner_Plane.gameObject.SetActive(false);

        Hiden ();
	}
	
	void OnDestroy() {
		FInstance = null;
	}
	
	private float FAI_Click_Time = 0f;
	private bool FAI_Click_Down = false;

	/// <summary>
	/// Seconds left until Update shows a banner by itself; 0 means none is pending.
	/// </summary>
	private float FShow_Ads_Time = 0f;

	// Update is called once per frame
	void Update () {
		// When the pending time runs out, the banner's start time goes into FShow_Ads_Delay, which
		// ShowBanner uses to hold back the scene change.
		if (this.FShow_Ads_Time > 0f) {
			this.FShow_Ads_Time -= Time.deltaTime;
			if (this.FShow_Ads_Time <= 0f) {
				this.FShow_Ads_Time = 0f;
				this.FShow_Ads_Delay = Time.time;
				THelper.ShowBanner(true);
			}
		}

		// While the prepare phase runs, the return below skips charging, drain and the count, so
		// the count stays frozen where it was.
		if (this.FPrepare_to_fight_Time > 0f) {
			this.FPrepare_to_fight_Time -= Time.deltaTime;
			// Clamping to exactly 0 lets the equality test below fire, after which the outer test
			// is false, so Continue_Play runs once per prepare phase.
			if (this.FPrepare_to_fight_Time < 0f) {
				this.FPrepare_to_fight_Time = 0f;
			}
			int _number = Mathf.FloorToInt(this.FPrepare_to_fight_Time);
			float _scale = this.FPrepare_to_fight_Time - _number;
			// Between 2 and 1 seconds the fraction drives the elastic scale, and in the last
			// second the scale is 1; e.g. 1.3 gives fraction 0.3, while 0.6 gives number 0 and
			// scale 1.
			if (_number == 1) {
				_scale = Mathfx.easeInElastic(1f, 2f, _scale);
			}else{
				_scale = 1f;
			}
			this.Countdown_Image.transform.localScale = Vector3.one * _scale;

			if (_scale == 1f && !this.FChange_PrepareImage_Flag) {
				this.FChange_PrepareImage_Flag = true;
			}

			if (this.FPrepare_to_fight_Time == 0f) {
				TPlayBoxer_Manger.Instance.Continue_Play();
			}

			return;
		}

		// ゲージが満タンの場合
		if (this.Charging_Button_Image0.gameObject.activeSelf && this.Charging_Bar0.fillAmount == 1f){
			if (this.FBody_Type == 0){
				this.Background_Image.sprite = this.Fighter0_KO_Sprite_ary[1];
			}else{
				this.Background_Image.sprite = this.Fighter1_KO_Sprite_ary[1];
			}
			this.FPrepare_to_fight_Time = 2f;
			THelper.PlaySound(this.Prepare_to_fight_AudioClip);
			this.Charging_Button_Image0.gameObject.SetActive(false);
			this.Countdown_Image.sprite = this.Prepare_to_fight_sprite;
			this.Countdown_Image.transform.localScale = Vector3.one * 2f;
			this.Countdown_Image.SetNativeSize();
			return;
		}else if (this.Charging_Button_Image1.gameObject.activeSelf && this.Charging_Bar1.fillAmount == 1f){
			if (this.FBody_Type == 0){
				this.Background_Image.sprite = this.Fighter0_KO_Sprite_ary[1];
			}else{
				this.Background_Image.sprite = this.Fighter1_KO_Sprite_ary[1];
			}
			this.FPrepare_to_fight_Time = 2f;
			THelper.PlaySound(this.Prepare_to_fight_AudioClip);
			this.Charging_Button_Image1.gameObject.SetActive(false);
			this.Countdown_Image.sprite = this.Prepare_to_fight_sprite;
			this.Countdown_Image.transform.localScale = Vector3.one * 2f;
			this.Countdown_Image.SetNativeSize();
			return;
		}

		// Simulated presses for side 0. Each time the timer expires it is re-rolled between 0.025
		// and 0.1 s and the pressed state flips, so one press and release spans two periods.
		if (this.Charging_Button_Image0.gameObject.activeSelf) {
            this.FAI_Click_Time -= Time.deltaTime;
            if (this.FAI_Click_Time < 0f) {
                this.FAI_Click_Time = UnityEngine.Random.Range(0.025f, 0.1f);
                this.FAI_Click_Down = !this.FAI_Click_Down;
            }

            if (FAI_Click_Down) {
                // Points are added only on the change to the pressed sprite, so a press adds
                // FContinue_Point once however many frames it lasts.
                if (this.Charging_Button_Image0.sprite != this.Charging_Button_Sprite_ary[0]) {
                    this.Charging_Button_Image0.sprite = this.Charging_Button_Sprite_ary[0];
                    this.Charging_Bar0.Point += this.FContinue_Point;
                }
            } else {
                if (this.Charging_Button_Image0.sprite != this.Charging_Button_Sprite_ary[1]) {
                    this.Charging_Button_Image0.sprite = this.Charging_Button_Sprite_ary[1];
                }
            }
		}
		
		if (this.Charging_Button_Image1.gameObject.activeSelf) {
            // A held mouse button scores once until it is released, because the sprite must first
            // return to the released image. GetKeyDown is true for a single frame, so each
            // Up-arrow press also scores once.
            if (Input.GetMouseButton(0) || Input.GetKeyDown(KeyCode.UpArrow)) {
                if (this.Charging_Button_Image1.sprite != this.Charging_Button_Sprite_ary[0]) {
                    this.Charging_Button_Image1.sprite = this.Charging_Button_Sprite_ary[0];
                    this.Charging_Bar1.Point += this.FContinue_Point;
                }
            } else {
                if (this.Charging_Button_Image1.sprite != this.Charging_Button_Sprite_ary[1]) {
                    this.Charging_Button_Image1.sprite = this.Charging_Button_Sprite_ary[1];
                }
            }
        }

        if (this.FCountdown_Time > 0f) {
            this.FCountdown_Time -= Time.deltaTime;
            if (this.FCountdown_Time < 0f) {
                this.FCountdown_Time = 0f;
            }

            // FDisplay_Num is 9 minus the whole seconds left: 9.7 s shows image 0, and anything
            // under 1 s shows the KO image at 9.
            int _number = Mathf.FloorToInt(this.FCountdown_Time);
            float _scale = this.FCountdown_Time - _number;

            _number = 9 - _number;
            // The sprite and sound change only when the shown number changes.
            // Countdown_AudioClip_ary needs entries 0 to 9, and Countdown_Sprite_ary needs entries
            // 0 to 8.
            if (this.FDisplay_Num != _number) {
                this.FDisplay_Num = _number;
                if (this.FDisplay_Num < 9) {
                    this.Countdown_Image.sprite = this.Countdown_Sprite_ary[this.FDisplay_Num];
                } else {
                    if (this.FPlayerNo == 0) {
                        this.Countdown_Image.sprite = this.KO_Sprite_ary[1];
                    } else {
                        this.Countdown_Image.sprite = this.KO_Sprite_ary[0];
                    }
                }
                this.Countdown_Image.SetNativeSize();
                THelper.PlaySound(this.Countdown_AudioClip_ary[this.FDisplay_Num]);
                // Once the KO image appears, both charging buttons are hidden, which ends charging
                // and drain.
                if (this.FDisplay_Num == 9) {
                    if (this.Charging_Button_Image0.gameObject.activeSelf) {
                        this.Charging_Button_Image0.gameObject.SetActive(false);
                    }
                    if (this.Charging_Button_Image1.gameObject.activeSelf) {
                        this.Charging_Button_Image1.gameObject.SetActive(false);
                    }
                }
            }

            // Each second pulses. In its first half the remainder is doubled into the easing (e.g.
            // 7.8 s gives 0.3, then 0.6), and in its second half the scale is 1.
            if (_scale > 0.5f) {
                _scale -= 0.5f;
                _scale = Mathfx.easeInElastic(1f, 2f, _scale * 2f);
            } else {
                _scale = 1f;
            }
            this.Countdown_Image.transform.localScale = Vector3.one * _scale;

            // The clamp above makes this block run on a single frame.
            if (this.FCountdown_Time == 0f) {
				TUser _winner, _loser;
				// Player 0 is the computer: when it is counted out the owner wins, and the other
				// way round.
				if (this.FPlayerNo == 0){
					_loser = TUsers.Instance.Get(GameData.Instance.Enemy_UId);
					_winner = TUsers.Instance.Owner;
				}else{
					_loser = TUsers.Instance.Owner;
					_winner = TUsers.Instance.Get(GameData.Instance.Enemy_UId);
				}
				// If either user is missing, the result panel is skipped, but Retry and Cancel
				// still appear.
				if (_loser != null && _winner != null){

                    TBattle_Client.Instance.Req_Update_Challenge(_winner.Id);

                    this.ProFile_Image.Show(_winner.Image_Url);
					this.Flag_Image.Country_Code = _winner.Country;

					this.Info_Text0.text = string.Format("The winner is <color=white>{0}</color>!!", _winner.NickName);
                    int _win_lp = 0;
                    THelper.PlayMusic(@"bgm/ko", 1f, 5f, true);
					if (this.FPlayerNo == 0) {
                        // The points are the level gap plus one; e.g. an enemy at level 5 against
                        // own level 3 gives 3 points.
                        _win_lp = GameData.Instance.Enemy_Level - GameData.Instance.Level + 1;
						this.Info_Text1.text = string.Format("Get <color=yellow>{0}</color>pt!!", _win_lp);
						THelper.PlaySound(this.Winner_AudioClip);
					}else{
                        this.Info_Text1.text = string.Format("No Points.");
						THelper.PlaySound(this.Loser_AudioClip);
					}
					this.Winner_Plane.gameObject.SetActive(true);
				}
                this.Retry_Button.gameObject.SetActive(true);
                this.Cancel_Button.gameObject.SetActive(true);
                if (this.Countdown_Image.gameObject.activeSelf) {
                    this.Countdown_Image.gameObject.SetActive(false);
                }
                this.FShow_Ads_Time = 10f;
            }
        }

        // Every FDisappear_Time0 seconds, FDisappear_Point is taken from the active bar: 10 every
        // 0.1 s, about 100 per second. Adding the period back keeps the leftover time. One timer
        // serves both bars because Show turns on at most one charging button.
        if (this.Charging_Button_Image0.gameObject.activeSelf){
            this.FDisappear_Time1 -= Time.deltaTime;
            if (this.FDisappear_Time1 <= 0f) {
                this.FDisappear_Time1 += this.FDisappear_Time0;
                this.Charging_Bar0.Point -= this.FDisappear_Point;
            }
        }

        if (this.Charging_Button_Image1.gameObject.activeSelf) {
            this.FDisappear_Time1 -= Time.deltaTime;
            if (this.FDisappear_Time1 <= 0f) {
                this.FDisappear_Time1 += this.FDisappear_Time0;
                this.Charging_Bar1.Point -= this.FDisappear_Point;
            }
        }
    }

	/// <summary>
	/// Body type of the downed fighter: 0 selects the Fighter0 sprites, and any other value selects
	/// the Fighter1 sprites.
	/// </summary>
	private int FBody_Type;

	private float FCountdown_Time = 0f;
	private float FPrepare_to_fight_Time = 0f;

	private bool FChange_PrepareImage_Flag = false;

	private float FShow_Ads_Delay;

	private int FPlayerNo;

	/// <summary>
	/// -1 matches no shown number, so the first count frame after Show always sets the sprite and
	/// plays a sound.
	/// </summary>
	private int FDisplay_Num = -1;

	private float FDisappear_Time0 = 0.1f, FDisappear_Time1 = 0.1f;
	private float FDisappear_Point = 10f;
	private float FContinue_Point = 100f;

	public int PlayerNo{
		get { return this.FPlayerNo; }
	}

	public int Countdown_Number{
		// This rounds where the display floors. At 9.4 s it gives 1 while the image still shows 0,
		// and before any Show it gives 10.
		get { return 10 - Mathf.RoundToInt (this.FCountdown_Time); }
	}

	public void Show (int _player_no, int _continue_point) {
		this.FPlayerNo = _player_no;
		this.FContinue_Point = _continue_point;

		// When side 0 is down, the enemy's body type and Retry image 1 are used; any other side
		// uses the owner's body type and image 0.
		if (this.FPlayerNo == 0){
			this.FBody_Type = GameData.Instance.Enemy_Body_Type;
			this.Retry_Button.GetComponent<Image>().sprite = this.Retry_Button_Sprite_ary[1];
		}else{
			this.FBody_Type = GameData.Instance.Body_Type;
			this.Retry_Button.GetComponent<Image>().sprite = this.Retry_Button_Sprite_ary[0];
		}

		if (this.FBody_Type == 0){
			this.Background_Image.sprite = this.Fighter0_KO_Sprite_ary[0];
		}else{
			this.Background_Image.sprite = this.Fighter1_KO_Sprite_ary[0];
		}

		RectTransform _rect = this.gameObject.GetComponent <RectTransform> ();
		_rect.anchoredPosition = Vector2.zero;
		_rect.anchorMax = new Vector2 (1f, 1.0f);
		_rect.anchorMin = new Vector2 (0.0f, 0.0f);
		_rect.offsetMax = new Vector2 (0, -THelper.AD_Height);
		_rect.offsetMin = new Vector2 (0, 0);
		this.gameObject.SetActive (true);

        this.FCountdown_Time = 10f;
        		
		this.FDisplay_Num = -1;

		this.Countdown_Image.sprite = this.Countdown_Sprite_ary[0];
		// The count branch of Update replaces this scale on its next count frame.
		this.Countdown_Image.transform.localScale = new Vector3 (5f, 5f, 5f);

		this.FPrepare_to_fight_Time = 0f;

		this.FChange_PrepareImage_Flag = false;

		this.FAI_Click_Down = false;
		this.FAI_Click_Time = UnityEngine.Random.Range (0.1f, 0.5f);

		// Only the downed side's charging button turns on; a side other than 0 or 1 leaves both
		// off, so nothing can charge.
		this.Charging_Button_Image0.gameObject.SetActive (this.FPlayerNo == 0);
		if (this.Charging_Button_Image0.gameObject.activeSelf) {
			this.Charging_Bar0.Show (600f, false);
		}
		this.Charging_Button_Image1.gameObject.SetActive (this.FPlayerNo == 1);
		if (this.Charging_Button_Image1.gameObject.activeSelf) {
			this.Charging_Bar1.Show (600f, false);
		}

		this.Retry_Button.gameObject.SetActive(false);
		this.Cancel_Button.gameObject.SetActive(false);
	}

	public void Hiden () {
		this.gameObject.SetActive (false);
    }

    /// <summary>
    /// Shows the busy window and cancels any pending automatic banner, or shows a banner now if
    /// none has been recorded. It then waits frame by frame until the banner has been up for over 5
    /// s. E.g. a banner at 100 s and a click at 102 s leave just after 105 s, while a click at 110
    /// s leaves on the next frame.
    /// </summary>
    private System.Collections.IEnumerator ShowBanner(string _scence_name) {
        TBusy_Window.Instance.Show();
        this.FShow_Ads_Time = 0f;
        if (this.FShow_Ads_Delay == 0f) {
            THelper.ShowBanner(true);
            this.FShow_Ads_Delay = Time.time;
        }
        while (true) {
            yield return new WaitForEndOfFrame();
            if (Time.time - this.FShow_Ads_Delay > 5f) {
                break;
            }
        }
        TBusy_Window.Instance.Hiden();
        TCurtainScript.Instance.GoToScene(_scence_name, TCurtainScript.Instance.transform.position);
    }
}
