/*
 * Controls one boxer. Other code sets its input flags and 0..1 stat rates, and each rate maps to
 * derived totals and to the punch damage and cost values. The boxer eases sideways between three
 * lanes at x = -0.8, 0 and 0.8, and Update copies the Animator's layer-0 state into Current_Status
 * each frame. Play_Anime clears the action triggers and fires one by name, while the parameterless
 * On_ handlers forward to TPlayBoxer_Manger.Instance. HPoint and PPoint read and write a bar
 * singleton chosen by the GameObject's name, and Update does nothing while Idle_Flag is true.
 */
using UnityEngine;

public class TBoxer_Fighter : MonoBehaviour
{
    /// <summary>
    /// Member names double as Animator trigger and state names: the hashes below, the state
    /// matching in Update and the SetTrigger call in Play_Anime all rely on them matching.
    /// </summary>
    public enum TAnime_Status
    {
        get_punched = 0,
        guard      ,
        idle       ,
        ko         ,
        uppercut   ,
        hook_left  ,
        hook_right ,
        jab        ,
    }        
    
    /// <summary>
    /// Other code sets and reads these flags, and Reset clears all of them.
    /// </summary>
    [HideInInspector]
    public bool Hook_Right_Button_Down;
    [HideInInspector]
    public bool Guard_Button_Down;
    [HideInInspector]
    public bool Hook_Left_Button_Down;
    [HideInInspector]
    public bool Jab_Button_Down;
    [HideInInspector]
    public bool Uppercut_Button_Down;
    [HideInInspector]
    public bool Move_Right_Button_Down;
    [HideInInspector]
    public bool Move_Left_Button_Down;
    [HideInInspector]
    public bool Get_Punched_Down;
    [HideInInspector]
    public bool Hit_Victim_Flag;

	private int FBody_Type;
    [HideInInspector]
    public int  Body_Type
    {
        get
        {
		    return FBody_Type;
        }
        set
        {
            // Mathf.Clamp01 works on the float form, so an int of 1 or more stores 1 and an int of
            // 0 or less stores 0.
            FBody_Type = (int)Mathf.Clamp01(value);
        }
    }
	

    private float FSpeed_Rate = 1.0f;
    [HideInInspector]
    public float Speed_Rate
    {
        get
        {
            return FSpeed_Rate;
        }
        set
        {
            FSpeed_Rate = Mathf.Clamp01(value);
            // Animator speed ranges from 1 to 1.5, and Play_Anime reapplies the same formula for
            // every status except ko.
            FSelf_Animator.speed = 1.0f + FSpeed_Rate / 2.0f;
        }
    }
	
    private float FHPoint_Rate = 1.0f;
    public int Total_HPoint = 100;
    [HideInInspector]
    public float   HPoint_Rate
    {
        get
        {
            return FHPoint_Rate;
        }
        set
        {
            FHPoint_Rate = Mathf.Clamp01(value);
            // A rate of 0.5 gives Lerp(300, 1000, 0.5) = 650.
            Total_HPoint = (int)Mathf.Lerp(300, 1000, FHPoint_Rate);
            Debug.Log(FHPoint_Rate);
        }
    }

    private float FPPoint_Rate = 1.0f;
    public int   Total_PPoint = 100;
    [HideInInspector]
    public float   PPoint_Rate
    {
        get
        {
            return FPPoint_Rate;
        }
        set
        {
            FPPoint_Rate = Mathf.Clamp01(value);
            // This maps to 300..720, so a rate of 0.5 gives 510.
            Total_PPoint = (int)Mathf.Lerp(300, 720, FPPoint_Rate);
        }
    }
	
    private float FRestore_Rate = 1.0f;
    public float Total_Restore_Time;
    [HideInInspector]
    public float   Restore_Rate
    {
        get
        {
            return FRestore_Rate;
        }
        set
        {
            FRestore_Rate = Mathf.Clamp01(value);
            // A higher rate shortens the time: 0 gives 15, 0.5 gives 12.5 and 1 gives 10.
            Total_Restore_Time = Mathf.Lerp(15.0f, 10.0f, FRestore_Rate);
        }
    }	

    private float FPunch_Rate = 1.0f;
    /// <summary>
    /// This multiplies every damage and cost property below, from 1 at rate 0 up to 3 at rate 1. It
    /// is written only by the Punch_Rate setter, so it stays 0 until that setter runs.
    /// </summary>
    private float FPunch_Factor;
    [HideInInspector]
    public float   Punch_Rate
    {
        get
        {
            return FPunch_Rate;
        }
        set
        {
            FPunch_Rate = Mathf.Clamp01(value);
            FPunch_Factor = Mathf.Lerp(1.0f, 3.0f, FPunch_Rate);
        }
    }

    private float FContinue_Rate = 1.0f;
    public int Continue_Point = 50;
    [HideInInspector]
    public float   Continue_Rate
    {
        get
        {
            return FContinue_Rate;
        }
        set
        {
            FContinue_Rate = Mathf.Clamp01(value);
            // A rate of 0.5 gives 62.5, which truncates to 62.
            Continue_Point = (int)Mathf.Lerp(50, 75, FContinue_Rate);
        }
    }

    /// <summary>
    /// Hooks deal 50 × factor and jabs and uppercuts 25 × factor, so at rate 1 a hook deals 150.
    /// </summary>
    [HideInInspector]
    public float Hook_Right_HPoint
    {
        get
        {
            return 50.0f * FPunch_Factor;
        }
    }
    [HideInInspector]
    public float Hook_Left_HPoint
    {
        get
        {
            return 50.0f * FPunch_Factor;
        }
    }
    [HideInInspector]
    public float Jab_HPoint
    {
        get
        {
            return 25.0f * FPunch_Factor;
        }
    }
    [HideInInspector]
    public float Uppercut_HPoint
    {
        get
        {
            return 25.0f * FPunch_Factor;
        }
    }

    /// <summary>
    /// These use the same base values and factor as the HPoint amounts above.
    /// </summary>
    [HideInInspector]
    public float Hook_Right_PPoint
    {
        get
        {
            return 50.0f * FPunch_Factor;
        }
    }
    [HideInInspector]
    public float Hook_Left_PPoint
    {
        get
        {
            return 50.0f * FPunch_Factor;
        }
    }
    [HideInInspector]
    public float Jab_PPoint
    {
        get
        {
            return 25.0f * FPunch_Factor;
        }
    }
    [HideInInspector]
    public float Uppercut_PPoint
    {
        get
        {
            return 25.0f * FPunch_Factor;
        }
    }
    /// <summary>
    /// At rate 0.5 the factor is 2, so a move costs 6.
    /// </summary>
    [HideInInspector]
    public float Move_PPoint
    {
        get
        {
            return 3.0f * FPunch_Factor;
        }
    }

	Animator FSelf_Animator;
    TAnime_Status FCurrent_Status;
    [HideInInspector]
    public float Move_Delay_Time;
    [HideInInspector]
    public float Fight_Delay_Time;
	


    /// <summary>
    /// FMove_Time1 is the end time of the current move and FMove_Time0 its duration. Both start at
    /// -1, which keeps the easing block in Update from running before the first move.
    /// </summary>
    float FMove_Time0 = -1.0f, FMove_Time1 = -1.0f;
    /// <summary>
    /// The move methods keep this lane index in -1..1, and the target x is the index × 0.8.
    /// </summary>
    int FMove_Step;
    Vector3 FMove_Pos0, FMove_Pos1;

    /// <summary>
    /// These hold the earliest times at which the next left or right move is accepted, which gives
    /// each direction a 0.2 s cooldown.
    /// </summary>
    float FMove_Left_Time, FMove_Right_Time;


    public bool Idle_Flag = true;
    [HideInInspector]
    public float Hurt_Times;
    [HideInInspector]
    public float Guard_Time;
    public int Punch_Down_Time;

    /// <summary>
    /// These state-name hashes are compared against shortNameHash in Update and used to reset
    /// triggers in Play_Anime.
    /// </summary>
    int Fhash_get_punched = Animator.StringToHash(TAnime_Status.get_punched.ToString());
    int Fhash_guard = Animator.StringToHash(TAnime_Status.guard.ToString());
    int Fhash_idle = Animator.StringToHash(TAnime_Status.idle.ToString());
    int Fhash_ko = Animator.StringToHash(TAnime_Status.ko.ToString());
    int Fhash_uppercut = Animator.StringToHash(TAnime_Status.uppercut.ToString());
    int Fhash_hook_left = Animator.StringToHash(TAnime_Status.hook_left.ToString());
    int Fhash_hook_right = Animator.StringToHash(TAnime_Status.hook_right.ToString());
    int Fhash_jab = Animator.StringToHash(TAnime_Status.jab.ToString());

    int FGuard_hash = Animator.StringToHash(TBoxer_Fighter.TAnime_Status.guard.ToString());

    void Awake()
    {
        FSelf_Animator = GetComponent<Animator>();
        // Rebinding an Animator that is not yet initialized makes its states and parameters
        // available to the calls that follow.
        if (!FSelf_Animator.isInitialized)
            FSelf_Animator.Rebind();
    }

    void Start()
    {
        Idle_Flag = true;
    }

    public TAnime_Status Current_Status
    {
        get
        {
            return FCurrent_Status;
        }
    }

    void Update()
    {
        if (Idle_Flag)
            return;

        if (FMove_Time1 + Time.deltaTime >= Time.time)
        {
            // The factor falls from 1 to 0 over the move, so easing goes from start to target;
            // the first frame past the end lands on the target. Only x moves.
            float _factor = Mathf.Max(0f, (FMove_Time1 - Time.time) / FMove_Time0);
            float _from = FMove_Pos0.x;
            float _to = FMove_Pos1.x;
            float _pos_x = Mathfx.easeInOutBack(_from, _to, 1.0f - _factor);
            transform.localPosition = new Vector3(_pos_x, FMove_Pos1.y, FMove_Pos1.z);
        }

        // Only layer 0 is checked, and a state that matches none of the hashes leaves the previous
        // status in place.
        AnimatorStateInfo _state = FSelf_Animator.GetCurrentAnimatorStateInfo(0);
        if (_state.shortNameHash == Fhash_get_punched)
            FCurrent_Status = TAnime_Status.get_punched;
        else if (_state.shortNameHash == Fhash_guard)
            FCurrent_Status = TAnime_Status.guard;
        else if (_state.shortNameHash == Fhash_ko)
            FCurrent_Status = TAnime_Status.ko;
        else if (_state.shortNameHash == Fhash_uppercut)
            FCurrent_Status = TAnime_Status.uppercut;
        else if (_state.shortNameHash == Fhash_hook_left)
            FCurrent_Status = TAnime_Status.hook_left;
        else if (_state.shortNameHash == Fhash_hook_right)
            FCurrent_Status = TAnime_Status.hook_right;
        else if (_state.shortNameHash == Fhash_jab)
            FCurrent_Status = TAnime_Status.jab;
        else if (_state.shortNameHash == Fhash_idle)
            FCurrent_Status = TAnime_Status.idle;
    }

    public void Set_Guard(bool _flag)
    {
        // This drives the Animator bool parameter named guard.
        FSelf_Animator.SetBool(TAnime_Status.guard.ToString(), _flag);
    }

    public void Reset_Move_Delay_Time()
    {
        // The upper bound falls from 5 to 1 as the speed rate rises, so at rate 1 the delay is
        // always 1 s.
        Move_Delay_Time = UnityEngine.Random.Range(1.0f, Mathf.Lerp(5.0f, 1.0f, FSpeed_Rate));
    }
    public void Reset_Fight_Delay_Time()
    {
        // The upper bound grows from 0.1 to 3 as the speed rate falls, so at rate 1 the delay is
        // always 0.1 s.
        Fight_Delay_Time = UnityEngine.Random.Range(0.1f, Mathf.Lerp(0.1f, 3.0f, 1.0f - FSpeed_Rate));
    }

    public int Move_Step
    {
        get
        {
            return FMove_Step;
        }
    }

	/// <summary>
	/// Returns the boxer to idle in the centre lane. It clears every flag and the hurt count, draws
	/// a new fight delay, and snaps x to 0 without easing.
	/// </summary>
	public void Reset()
    {
        Play_Anime(TAnime_Status.idle);
        
        Hook_Right_Button_Down = false;
        Guard_Button_Down = false;
        Hook_Left_Button_Down = false;
        Jab_Button_Down = false;
        Uppercut_Button_Down = false;
        Move_Right_Button_Down = false;
        Move_Left_Button_Down = false;
        Get_Punched_Down = false;

        Hit_Victim_Flag = false;


        Reset_Fight_Delay_Time();

        Hurt_Times = 0.0f;

        FMove_Step = 0;
        Vector3 _pos = transform.localPosition;
        _pos.x = 0.0f;
        transform.localPosition = _pos;
	}

    /// <summary>
    /// A move starts and true is returned only when the right cooldown has passed and the boxer is
    /// not already in lane 1.
    /// </summary>
    public bool Set_Right_Move()
    {
        if (FMove_Right_Time <= Time.time)
        {
            if (FMove_Step < 1)
            {
                FMove_Step ++;

                // If a move is still running, its end time is extended by 0.1 s, and the new ease
                // starts from the current position. For example, at time 5.0 with no move running,
                // the end becomes 5.1 and the duration 0.1, and a step from lane 0 targets x =
                // 0.8.
                if (FMove_Time1 < Time.time)
                    FMove_Time1 = Time.time;
                FMove_Time1 += 0.1f;
                FMove_Time0 = FMove_Time1 - Time.time;
                FMove_Pos0 = transform.localPosition;
                FMove_Pos1 = FMove_Pos0;
                FMove_Pos1.x = FMove_Step * 0.8f;

                FMove_Right_Time = Time.time + 0.2f;

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// This mirrors Set_Right_Move toward lane -1, with its own cooldown.
    /// </summary>
    public bool Set_Left_Move()
    {
        if (FMove_Left_Time <= Time.time)
        {
            if (FMove_Step > -1)
            {
                FMove_Step--;
                if (FMove_Time1 < Time.time)
                    FMove_Time1 = Time.time;
                FMove_Time1 += 0.1f;
                FMove_Time0 = FMove_Time1 - Time.time;
                FMove_Pos0 = transform.localPosition;
                FMove_Pos1 = FMove_Pos0;
                FMove_Pos1.x = FMove_Step * 0.8f;

                FMove_Left_Time = Time.time + 0.2f;
                
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Clearing the cooldown lets the next Set_Left_Move go through at once.
    /// </summary>
    public void Reset_Left_Move()
    {
        FMove_Left_Time = 0.0f;
    }

    /// <summary>
    /// Clearing the cooldown lets the next Set_Right_Move go through at once.
    /// </summary>
    public void Reset_Right_Move()
    {
        FMove_Right_Time = 0.0f;
    }
    
    public void Play_Anime(TAnime_Status _status)
    {
        // The ko animation plays at normal speed, and every other status uses the speed-rate
        // formula.
        if (_status == TAnime_Status.ko)
            FSelf_Animator.speed = 1.0f;
        else
            FSelf_Animator.speed = 1.0f + FSpeed_Rate / 2.0f;

        // Every action trigger except ko is cleared before the requested one is set, so an earlier
        // pending trigger does not fire after it.
        FSelf_Animator.ResetTrigger(Fhash_get_punched);
        FSelf_Animator.ResetTrigger(Fhash_guard);
        FSelf_Animator.ResetTrigger(Fhash_idle);
        FSelf_Animator.ResetTrigger(Fhash_uppercut);
        FSelf_Animator.ResetTrigger(Fhash_hook_left);
        FSelf_Animator.ResetTrigger(Fhash_hook_right);
        FSelf_Animator.ResetTrigger(Fhash_jab);    
        FSelf_Animator.SetTrigger(_status.ToString());
    }

    public void Stop_Anime()
    {
        FSelf_Animator.Stop();
    }


    /// <summary>
    /// Each handler reports its punch type to the manager, with the 0 variants calling On_Punch0
    /// and the 1 variants calling On_Punch1.
    /// </summary>
    void On_Punch_hook_left0()
    {
        TPlayBoxer_Manger.Instance.On_Punch0(this, TAnime_Status.hook_left);
    }
    void On_Punch_hook_left1()
    {
        TPlayBoxer_Manger.Instance.On_Punch1(this, TAnime_Status.hook_left);
    }
    void On_Punch_hook_right0()
    {
        TPlayBoxer_Manger.Instance.On_Punch0(this, TAnime_Status.hook_right);
    }
    void On_Punch_hook_right1()
    {
        TPlayBoxer_Manger.Instance.On_Punch1(this, TAnime_Status.hook_right);
    }
    void On_Punch_jab0()
    {
        TPlayBoxer_Manger.Instance.On_Punch0(this, TAnime_Status.jab);
    }
    void On_Punch_jab1()
    {
        TPlayBoxer_Manger.Instance.On_Punch1(this, TAnime_Status.jab);
    }
    void On_Punch_uppercut0()
    {
        TPlayBoxer_Manger.Instance.On_Punch0(this, TAnime_Status.uppercut);
    }
    void On_Punch_uppercut1()
    {
        TPlayBoxer_Manger.Instance.On_Punch1(this, TAnime_Status.uppercut);
    }

    /// <summary>
    /// The boxer can be hurt only while idle or throwing a hook, so guard, jab, uppercut,
    /// get_punched and ko block this.
    /// </summary>
    public bool Is_Can_Hurt
    {
        get
        {
            return FCurrent_Status == TAnime_Status.idle || FCurrent_Status == TAnime_Status.hook_left || FCurrent_Status == TAnime_Status.hook_right;
        }
    }

    /// <summary>
    /// A new action is allowed only from idle or guard.
    /// </summary>
    public bool Is_Can_Fight
    {
        get
        {
            return FCurrent_Status == TAnime_Status.idle || FCurrent_Status == TAnime_Status.guard;
        }
    }

    public bool Is_Guard
    {
        get
        {
            return FCurrent_Status == TAnime_Status.guard;
        }
    }
    
    /// <summary>
    /// The bar singleton is picked by GameObject name: exactly Boxer_Fighter0 uses TPlayer0_Bar,
    /// and any other name uses TPlayer1_Bar.
    /// </summary>
    public float HPoint
    {
        get
        {
            if (name == "Boxer_Fighter0")
                return TPlayer0_Bar.Instance.HPoint;
            else
                return TPlayer1_Bar.Instance.HPoint;                
        }
        set
        {
            if (name == "Boxer_Fighter0")
                TPlayer0_Bar.Instance.HPoint = value;
            else
                TPlayer1_Bar.Instance.HPoint = value;                
        }
    }

    /// <summary>
    /// This uses the same name-based choice of bar singleton as HPoint.
    /// </summary>
    public float PPoint
    {
        get
        {
            if (name == "Boxer_Fighter0")
                return TPlayer0_Bar.Instance.PPoint;
            else
                return TPlayer1_Bar.Instance.PPoint;                
        }
        set
        {
            if (name == "Boxer_Fighter0")
                TPlayer0_Bar.Instance.PPoint = value;
            else
                TPlayer1_Bar.Instance.PPoint = value;
        }
    }

    void On_ko_finish()
    {
        TPlayBoxer_Manger.Instance.On_ko_finish(this);
    }

    /// <summary>
    /// This draws a random guard duration between 0.5 and 1 s.
    /// </summary>
    public void Reset_Guard_Time()
    {
        Guard_Time = UnityEngine.Random.Range(0.5f, 1.0f);
    }

    /// <summary>
    /// Returns false unless the boxer is in a hurtable state. Otherwise it guards with a chance of
    /// 0.2 plus up to 0.6 by speed rate, which gives 0.5 at rate 0.5 and 0.8 at rate 1.
    /// </summary>
    public bool Is_AI_Guard()
    {
        if (!Is_Can_Hurt)
            return false;

        return (UnityEngine.Random.Range(0.0f, 1.0f) < 0.2f + Mathf.Lerp(0.0f, 0.6f, FSpeed_Rate));
    }
}
