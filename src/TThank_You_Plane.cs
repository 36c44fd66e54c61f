using UnityEngine;

using UnityEngine.UI;
using UnityEngine.Events;

//----------------------------------------------------
//-- Class: TThank_You_Plane
//-- Desc: 感謝パネル クラス
//----------------------------------------------------
public class TThank_You_Plane : MonoBehaviour 
{
  //フィールド
  static private TThank_You_Plane FInstance = null;

  private Text Thank_You_Point_Text = null;
  public AudioClip Show_AudioClip = null;

  //プロパティ
  static public TThank_You_Plane Instance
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
    // Instance points to the most recently awakened panel and is cleared in OnDestroy, so callers
    // must not use it before Awake or after destruction.
    FInstance = this;

    Thank_You_Point_Text = THelper.GetChild_Component<Text>( gameObject, "Thank_You_Point_Text", true );
  }

  // Use this for initialization
  void Start ()
  {
    Hiden();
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

  //Hiden & Show Animションが再生するときに利用する
  public void OnAnime_ThankYou_In()
  {
    THelper.PauseMusic();
    THelper.PlaySound( Show_AudioClip );
  }
  /// <summary>
  /// Called from the hide animation. It resumes the music paused in OnAnime_ThankYou_In and shows
  /// the added points on the strength panel before the popup deactivates.
  /// </summary>
  public void OnAnime_ThankYou_Out()
  {
    THelper.UnpauseMusic();

    TStrength_Plane.Instance.Show_Add_Point();

    Hiden();
  }

  public void Show(int _point)
  {    
    // Rich text, e.g. 250 becomes "+<size='108'>250</size>pt".
    Thank_You_Point_Text.text = string.Format( "+<size='108'>{0}</size>pt" , _point ); 

    gameObject.SetActive( true );
    // Moving it to the last sibling draws the popup above the other UI under the same parent.
    gameObject.transform.SetAsLastSibling();
  }
  public void Hiden()
  {
    gameObject.SetActive( false );
  }
}
