/*
 * Runs a power-up popup singleton that hides itself on Start and comes to the front through Show.
 * Its animation callbacks pause the music and play a clip on entry; on exit they resume the music,
 * have the strength panel show its added point, and hide the popup again.
 */
using UnityEngine;
using UnityEngine.UI;

public class TPower_Up_Plane:MonoBehaviour
{
	static TPower_Up_Plane FInstance = null;
	public static TPower_Up_Plane Instance { get { return FInstance; } }
	public AudioClip[] Show_AudioClip_ary;
	
	void Awake()
	{
		FInstance = this;
	}
	// Use this for initialization
	void Start ()
	{
		Hiden();
	}
	void OnDestroy()
	{
		FInstance = null;
	}
	// Update is called once per frame
	void Update ()
	{
		
	}
	public void OnAnime_In()
	{
		THelper.PauseMusic();
		// Body_Type 0 plays the first clip and any other value plays the second, so the array
		// needs at least two entries.
		if( GameData.Instance.Body_Type == 0 )
		{
			THelper.PlaySound( Show_AudioClip_ary[0] );
		}
		else
		{
			THelper.PlaySound( Show_AudioClip_ary[1] );
		}
	}
	public void OnAnime_Out()
	{
		THelper.UnpauseMusic();

		TStrength_Plane.Instance.Show_Add_Point();

		Hiden();
	}
	public void Show()
	{
		gameObject       .SetActive( true );
		gameObject       .transform.SetAsLastSibling();
	}
	public void Hiden()
	{
		gameObject       .SetActive( false );
	}
}
