/*
 * Controls the title screen: a scene-wide singleton that plays button sounds and picks which one
 * of eight panels is visible. Assigning Plane_Id hides the banner ad, stores the id, then calls
 * Show on the matching panel singleton and Hiden on the other seven. Start keeps the screen awake,
 * shows the busy window and applies the static Title_Plane_Id, so any code that wants the title to
 * open on another panel must set that static before Start runs. Every panel's Instance must
 * already exist when Plane_Id is assigned, since each branch of the setter touches all eight.
 */
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.Advertisements;

//----------------------------------------------------
//-- Class: TTitle_Manger
//-- Desc: タイトル マネージャ
//----------------------------------------------------
public class TTitle_Manger : MonoBehaviour
{
  //定義----------------------------------------
  //パネルID
  public enum TPlane_Ids
  {
	  /// <summary>
	  /// Logo_Plane has no case of its own in the Plane_Id setter; it is handled by the default
	  /// branch, which makes it the fallback panel.
	  /// </summary>
	  Logo_Plane,
	  Battle_Plane,
	  LeaderBoard_Plane,
    Options_Plane,
    Strength_Plane,
    Choose_Plane,
    Enemy_Plane,
    Help_Plane,
  };
  //音声ID
  public enum TAudioClip_Ids
  {
    //効果音
    Press_Button,	
  };
  
  //シングルトン定義
  static private TTitle_Manger FInstance = null;
  
  //外部参照変数
  public AudioClip Press_Button_AudioClip = null;
  
  //内部参照変数=============  

  Button King_Button = null;
  
	//内部変数=================  
  static public TPlane_Ids Title_Plane_Id = TPlane_Ids.Logo_Plane;
	/// <summary>
	/// Written only by the Plane_Id setter, so it always names the panel that was last shown.
	/// </summary>
	private TPlane_Ids FPlane_Id = TPlane_Ids.Logo_Plane;	        //現在のパネルId
  
  //シングルトンアクセス
  static public TTitle_Manger Instance
  {
    get
    {
      return FInstance;
    }
  }

  //関数
  // Awake is called when the script instance is being loaded.
  void Awake ()
  {
    // Set in Awake so that other scripts' Start methods can already reach Instance; OnDestroy
    // clears it again.
    FInstance = this;

    GameObject Canvas_GameObject = THelper.Get_GameObject( "Canvas", true );  
    King_Button = THelper.GetChild_Component<Button>( Canvas_GameObject, "King_Button", true );
    // The click handler plays the press sound first and then opens an external page in the
    // browser.
    King_Button.onClick.AddListener( () => { Instance.PlaySound( TAudioClip_Ids.Press_Button ); Application.OpenURL( "https://www.facebook.com/sample.studio.page/" ); } );
  }

  //プロパティ
  //現在のパネルIDの設定/取得プロパティ
  public TPlane_Ids Plane_Id 
  { 
    set
    {
      // The banner is hidden on every panel change, before any panel is shown or hidden.
      THelper.AdMob_Banner_Hiden();

      // Stored before the switch, so the getter returns the new id even while the panels are still
      // being switched.
      FPlane_Id = value;
      switch ( FPlane_Id )
      {
        case TPlane_Ids.Battle_Plane:  TLogo_Plane.Instance.Hiden(); TBattle_Plane.Instance.Show(); TLeaderBoard_Plane.Instance.Hiden(); TOptions_Plane.Instance.Hiden(); TStrength_Plane.Instance.Hiden(); TChoose_Plane.Instance.Hiden(); TEnemy_Plane.Instance.Hiden(); THelp_Plane.Instance.Hiden(); break;
        case TPlane_Ids.Options_Plane: TLogo_Plane.Instance.Hiden(); TBattle_Plane.Instance.Hiden(); TLeaderBoard_Plane.Instance.Hiden(); TOptions_Plane.Instance.Show(); TStrength_Plane.Instance.Hiden(); TChoose_Plane.Instance.Hiden(); TEnemy_Plane.Instance.Hiden(); THelp_Plane.Instance.Hiden(); break;
        case TPlane_Ids.LeaderBoard_Plane: TLogo_Plane.Instance.Hiden(); TBattle_Plane.Instance.Hiden(); TLeaderBoard_Plane.Instance.Show(); TOptions_Plane.Instance.Hiden(); TStrength_Plane.Instance.Hiden(); TChoose_Plane.Instance.Hiden(); TEnemy_Plane.Instance.Hiden(); THelp_Plane.Instance.Hiden(); break;
        case TPlane_Ids.Strength_Plane: TLogo_Plane.Instance.Hiden(); TBattle_Plane.Instance.Hiden(); TLeaderBoard_Plane.Instance.Hiden(); TOptions_Plane.Instance.Hiden(); TStrength_Plane.Instance.Show(); TChoose_Plane.Instance.Hiden(); TEnemy_Plane.Instance.Hiden(); THelp_Plane.Instance.Hiden(); break;
        case TPlane_Ids.Choose_Plane: TLogo_Plane.Instance.Hiden(); TBattle_Plane.Instance.Hiden(); TLeaderBoard_Plane.Instance.Hiden(); TOptions_Plane.Instance.Hiden(); TStrength_Plane.Instance.Hiden(); TChoose_Plane.Instance.Show(); TEnemy_Plane.Instance.Hiden(); THelp_Plane.Instance.Hiden(); break;
        case TPlane_Ids.Enemy_Plane: TLogo_Plane.Instance.Hiden(); TBattle_Plane.Instance.Hiden(); TLeaderBoard_Plane.Instance.Hiden(); TOptions_Plane.Instance.Hiden(); TStrength_Plane.Instance.Hiden(); TChoose_Plane.Instance.Hiden(); TEnemy_Plane.Instance.Show(); THelp_Plane.Instance.Hiden(); break;
        case TPlane_Ids.Help_Plane: TLogo_Plane.Instance.Hiden(); TBattle_Plane.Instance.Hiden(); TLeaderBoard_Plane.Instance.Hiden(); TOptions_Plane.Instance.Hiden(); TStrength_Plane.Instance.Hiden(); TChoose_Plane.Instance.Hiden(); TEnemy_Plane.Instance.Hiden(); THelp_Plane.Instance.Show(); break;
        // Example: assigning TPlane_Ids.Logo_Plane matches no case above and lands here, which
        // shows the logo panel and hides the other seven.
        default:               TLogo_Plane.Instance.Show(); TBattle_Plane.Instance.Hiden(); TLeaderBoard_Plane.Instance.Hiden(); TOptions_Plane.Instance.Hiden(); TStrength_Plane.Instance.Hiden(); TChoose_Plane.Instance.Hiden(); TEnemy_Plane.Instance.Hiden(); THelp_Plane.Instance.Hiden(); break;
      }
    }
    get
    {
      return FPlane_Id;
    }
  }

  // Use this for initialization
  void Start () 
  {
		//アイドリング解除
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

    //AdMob バナー広告を消す
    THelper.AdMob_Banner_Hiden();
    
    //通信待機パネルを表示する
    TBusy_Window.Instance.Show();

		//最初に表示するパネルを決める
		Plane_Id = Title_Plane_Id; 
	}
	
	// OnDestroy is called when the MonoBehaviour will be destroyed.
	void OnDestroy()
	{
		FInstance = null;
	}

  // Update is called once per frame
  void Update () 
  {
  }

  //音声再生
  public void PlaySound( TAudioClip_Ids _ids )
  {
    // Only Press_Button has a case; any other id plays nothing.
    switch ( _ids )
    {
      case TAudioClip_Ids.Press_Button:  THelper.PlaySound( Press_Button_AudioClip );  break;
    }
  }
}
