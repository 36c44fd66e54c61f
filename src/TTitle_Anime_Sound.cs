using UnityEngine;

//----------------------------------------------------
//-- Class: TTitle_Anime_Sound
//-- Desc: Animションの中のSoundを再生する
//----------------------------------------------------
public class TTitle_Anime_Sound : MonoBehaviour 
{
  //フィールド
  public AudioClip Eat_AudioClip = null;
  public AudioClip Show_AudioClip = null;

  // Use this for initialization
  void Start ()
  {	
  }
  
  // Update is called once per frame
  void Update ()
  {
  }

  /// <summary>
  /// Called by name from animation events, so renaming these methods breaks the events.
  /// </summary>
  void Play_Eat_AudioClip()
  {
    THelper.PlaySound( Eat_AudioClip );
  }
  void Play_Show_AudioClip()
  {
    THelper.PlaySound( Show_AudioClip );
  }
}
