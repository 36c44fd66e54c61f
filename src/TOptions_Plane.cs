/*
 * Runs the options screen as a singleton. Awake finds the child widgets by name and wires their
 * callbacks. Show fills the profile fields from the owner user and from game data, and syncs the
 * music and sound controls with the audio state stored in THelper. A toggle button flips its
 * channel's on flag, and moving a slider stores the new volume and turns that channel on. Picking
 * a gallery image crops it to a 128 by 128 sprite and sends a profile update.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;
using Debug=UnityEngine.Debug;
using Facebook.Unity;


public class TOptions_Plane:MonoBehaviour
{
	/// <summary>
	/// Awake sets this and OnDestroy clears it, so Instance is null whenever no panel exists.
	/// </summary>
	static TOptions_Plane FInstance = null;
	public static TOptions_Plane Instance { get { return FInstance; } }
	
	Button              Back_Button;
	
	Text                Level_Text;
	Text                Win_Text;
	Text                Times_Text;
	Text                ID_Text;
	InputField          NickName_InputField;	
	TProFile_Image		ProFile_Image;	
	Button              ProFile_Image_Button;
	
	Button              Sound_Button;
	Image               Sound_Disabled_Image;
	Slider              Sound_Slider;
	
	Button              Music_Button;
	Image               Music_Disabled_Image;
	Slider              Music_Slider;
	
	Text                NickName_Label_Text;
	Text                Binding_Text;
	
	TFlag_Image         Flag_Image;

	void Awake()
	{
		FInstance = this;
		
		Music_Button                  = THelper.GetChild_Component                     <Button>( gameObject, "Music_Button",                    true );
		Music_Disabled_Image          = THelper.GetChild_Component                     <Image> ( gameObject, "Music_Disabled_Image",            true );
		Music_Slider                  = THelper.GetChild_Component                     <Slider>( gameObject, "Music_Slider",                    true );
		Sound_Button                  = THelper.GetChild_Component                     <Button>( gameObject, "Sound_Button",                    true );
		Sound_Disabled_Image          = THelper.GetChild_Component                     <Image> ( gameObject, "Sound_Disabled_Image",            true );
		Sound_Slider                  = THelper.GetChild_Component                     <Slider>( gameObject, "Sound_Slider",                    true );
		
		ID_Text                       = THelper.GetChild_Component                    <Text>   ( gameObject, "ID_Text",                true );
		ProFile_Image                 = THelper.GetChild_Component<TProFile_Image>            ( gameObject, "ProFile_Image",                    true );
		// The button is taken from the same object as the profile image component, so tapping the
		// picture itself opens the gallery.
		ProFile_Image_Button          = ProFile_Image.GetComponent<Button>();
		ProFile_Image_Button.onClick.AddListener( new UnityEngine.Events.UnityAction(()=>
		                                                                             {
		    TTitle_Manger.Instance.PlaySound( TTitle_Manger.TAudioClip_Ids.Press_Button );
			// The pick handler is attached on each click and detached at the end of OnImagePicked,
			// whether or not the pick succeeded.
			SA_Singleton<AndroidCamera>.Instance.OnImagePicked      += OnImagePicked;
			SA_Singleton<AndroidCamera>.Instance.GetImageFromGallery();
		} ) );
		NickName_Label_Text           = THelper.GetChild_Component                 <Text>   ( gameObject, "NickName_Label_Text",    true );

		Back_Button                   = THelper.GetChild_Component                     <Button>( gameObject, "Back_Button",                    true );
		Back_Button.onClick.AddListener( new UnityEngine.Events.UnityAction(()=>
		                                                                    {
		    TTitle_Manger.Instance.PlaySound( TTitle_Manger.TAudioClip_Ids.Press_Button );
		    // Going back only sets Plane_Id on the title manager; nothing in this handler hides
		    // the panel.
		    TTitle_Manger.Instance.Plane_Id     = TTitle_Manger.TPlane_Ids.Logo_Plane;
		} ) );
		Binding_Text                  = THelper.GetChild_Component                 <Text>   ( gameObject, "Binding_Text",    true );
		NickName_InputField           = THelper.GetChild_Component<InputField>                ( gameObject, "NickName_InputField",          true );
		// onEndEdit fires when editing finishes, so the nickname is stored and sent once per edit
		// rather than on every keystroke, with 0 and no image bytes.
		NickName_InputField.onEndEdit .AddListener( new UnityEngine.Events.UnityAction<string>( (string _value)=> 
		                                                                                        {
		    TUsers.Instance.Owner.NickName      = _value;
			TClient.Instance.Req_Update_ProFile( TUsers.Instance.Owner.NickName, 0, null );
		} ) );
		
		
		
		Music_Button.onClick.AddListener( new UnityEngine.Events.UnityAction( ()=>
		                                                           {
		    TTitle_Manger.Instance.PlaySound( TTitle_Manger.TAudioClip_Ids.Press_Button );
			ButtonOnClick( Music_Button );
		} ) );
		Sound_Button.onClick.AddListener( new UnityEngine.Events.UnityAction( ()=>
		                                                           {
		    TTitle_Manger.Instance.PlaySound( TTitle_Manger.TAudioClip_Ids.Press_Button );
			ButtonOnClick( Sound_Button );
		} ) );

		Level_Text                    = THelper.GetChild_Component                 <Text>( gameObject, "Level_Text",                    true );
		Win_Text                      = THelper.GetChild_Component                 <Text>( gameObject, "Win_Text",                      true );
		Times_Text                    = THelper.GetChild_Component                 <Text>( gameObject, "Times_Text",                    true );

		Flag_Image                    = THelper.GetChild_Component<TFlag_Image>   ( gameObject, "Flag_Image",                    true );
	}
	void OnDestroy()
	{
		FInstance = null;
	}
	void Start()
	{
	}
	void Update()
	{
	}
	/// <summary>
	/// Only deactivates the object; the slider listeners and field contents stay until the next
	/// Show.
	/// </summary>
	public void Hiden()
	{
		gameObject.SetActive( false );
	}
	public void Show()
	{
		// Anchors of 0 and 1 stretch the panel over its parent, and the offsetMin y of 64 leaves a
		// 64-unit strip uncovered along the bottom.
		RectTransform rect = this.gameObject.GetComponent<RectTransform>();
		rect.anchorMax = new Vector2( 1, 1 );
		rect.anchorMin = new Vector2( 0, 0 );
		rect.offsetMax = new Vector2( 0, 0 );
		rect.offsetMin = new Vector2( 0, 64 );
		
		gameObject.SetActive( true );

		TUser user = TUsers.Instance.Owner;
		if( user!=null )
		{
			ID_Text                     .text                       = string.Format( "{0}", user.Id );
			NickName_InputField         .text                       = user.NickName;
			NickName_InputField         .interactable               = true;
			ProFile_Image_Button        .interactable               = true;

			// The first match wins: a Google Play connection is shown even if Facebook is also
			// logged in, and with neither the account reads Guest.
			if( SA_Singleton<GooglePlayConnection>.Instance.IsConnected )
			{
				Binding_Text.text       = "Google";
			}
			else if ( FB.IsLoggedIn )
			{
				Binding_Text.text       = "FaceBook";
			}
			else
			{
				Binding_Text.text       = "Guest";
			}

			// These are rich text tags; for example, level 5 renders as a white, size 64 "Lv"
			// followed by 5.
			Level_Text                  .text                       = string.Format( "<color='white'><size='64'>Lv</size></color>{0}",      GameData.Instance.Level );
			Win_Text                    .text                       = string.Format( "<color='white'><size='32'>Win:</size></color> {0}",   GameData.Instance.Win );
			Times_Text                  .text                       = string.Format( "<color='white'><size='32'>Times:</size></color> {0}", GameData.Instance.Times );
			ProFile_Image               .Show( user.Image_Url );
		}
		else
		{
			// With no owner user, every field is blanked and the nickname and picture controls are
			// disabled, so nothing can be edited or sent.
			ID_Text                     .text                       = string.Empty;
			NickName_InputField         .text                       = string.Empty;
			NickName_InputField         .interactable               = false;
			ProFile_Image_Button        .interactable               = false;
			
			Binding_Text                .text                       = string.Empty;
			
			Level_Text                  .text                       = string.Empty;
			Win_Text                    .text                       = string.Empty;
			Times_Text                  .text                       = string.Empty;
			ProFile_Image               .Empty();
		}

		// Listeners are removed before the stored volumes are loaded into the sliders and added
		// back afterwards. Loading the values therefore cannot run SliderOnValueChanged and turn a
		// muted channel back on, and repeated Show calls do not stack listeners.
		Music_Slider.onValueChanged.RemoveAllListeners();
		Sound_Slider.onValueChanged.RemoveAllListeners();

		// A channel's overlay is visible exactly when its flag is off.
		Music_Disabled_Image.gameObject.SetActive( !THelper.Music_Flag );
		Sound_Disabled_Image.gameObject.SetActive( !THelper.Sound_Flag );

		Music_Slider.value              = THelper.Music_Silder_Volume;
		Sound_Slider.value              = THelper.Sound_Silder_Volume;

		Music_Slider.onValueChanged    .AddListener( (float a)=> { SliderOnValueChanged( Music_Slider ); } );
		Sound_Slider.onValueChanged    .AddListener( (float a)=> { SliderOnValueChanged( Sound_Slider ); } );

		// Country is set only when there is an owner; otherwise Flag_Image keeps whatever code it
		// had before.
		if( user!=null )
		{
			Flag_Image.Country_Code     = user.Country;
		}
	}
	/// <summary>
	/// The sender is matched by reference. Music also pushes THelper.Music_Volume to MusicManager
	/// straight away, while sound only changes its flag and overlay.
	/// </summary>
	void ButtonOnClick( UnityEngine.Object obj )
	{
		if( obj == Music_Button )
		{
			THelper.Music_Flag              = !THelper.Music_Flag; 
			Music_Disabled_Image.gameObject.SetActive( !THelper.Music_Flag );
			
			MusicManager.setVolume          ( THelper.Music_Volume );
		}
		if( obj == Sound_Button )
		{
			THelper.Sound_Flag              = !THelper.Sound_Flag; 
			Sound_Disabled_Image.gameObject.SetActive( !THelper.Sound_Flag );
		}
	}
	
	void SliderOnValueChanged( UnityEngine.Object obj )
	{
		if( obj == Music_Slider )
		{
			// Moving a slider to a new value turns its channel back on. For example, with music
			// muted and a stored volume of 0.5, dragging to 0.7 sets the flag, stores 0.7, hides
			// the overlay and applies the volume.
			if( Music_Slider.value != THelper.Music_Silder_Volume )
			{
				THelper.Music_Flag      = true;
			}
			THelper.Music_Silder_Volume = Music_Slider.value;
			Music_Disabled_Image.gameObject.SetActive( !THelper.Music_Flag );
			MusicManager.setVolume      ( THelper.Music_Volume );
		}
		else if( obj == Sound_Slider )
		{
			if( Sound_Slider.value != THelper.Sound_Silder_Volume )
			{
				THelper.Sound_Flag      = true;
			}
			THelper.Sound_Silder_Volume = Sound_Slider.value;
			Sound_Disabled_Image.gameObject.SetActive( !THelper.Sound_Flag );
		}
	}
	/// <summary>
	/// Scales the source by the larger of the two ratios so it covers the canvas, centres it, and
	/// crops the overflow. For example, a 256x128 source on a 128x128 canvas gives scaled 1, new_w
	/// 256 and pad_x 64. Column x then samples u = (64+x)/256, from 0.25 to about 0.746, which is
	/// the middle half of the width.
	/// </summary>
	Texture2D ClipTexture( Texture2D source, float canv_w, float canv_h )
	{
		float img_w                     = source.width;  //原图宽
		float img_h                     = source.height; //原图高

		float scale_x                   = canv_w / img_w;//水平缩放率（画布/原图）
		float scale_y                   = canv_h / img_h;//垂直缩放率
		
		float scaled                    = scale_x >scale_y ? scale_x : scale_y;    //获得较大的缩放率
		float new_w                     = img_w * scaled; //缩放后的尺寸
		float new_h                     = img_h * scaled; //缩放后的尺寸
		
		float pad_x                     = (new_w - canv_w)/2;  //两端的溢出部分
		float pad_y                     = (new_h - canv_h)/2;  //两端的溢出部分
		
		Texture2D new_texture           = new Texture2D( (int)canv_w, (int)canv_h, TextureFormat.ARGB32, false );
		for( int y = 0; y < new_texture.height; y++ ) 
		{
			for( int x = 0; x < new_texture.width; x++ ) 
			{
				Color color             = source.GetPixelBilinear( (pad_x + x)/(new_w), (pad_y + y)/(new_h)); //从原图素按比率取样
				new_texture.SetPixel( x, y, color );
			}
		}
		// Writes made with SetPixel are used for rendering only after Apply.
		new_texture.Apply();
		return new_texture;	
	}
	void OnImagePicked( AndroidImagePickResult result ) 
	{
		if( result.IsSucceeded )
		{
			Image tImage                = ProFile_Image.GetComponent<Image>();

			// The 128 by 128 size here sets the final sprite size, whatever the picked image's
			// dimensions.
			Texture2D texture           = ClipTexture( result.Image, 128, 128 );

			Vector2 tSize               = new Vector2( texture.width, texture.height );
			
			// The pivot is the centre, in the normalized 0..1 range Sprite.Create takes.
			tImage.sprite               = Sprite.Create( texture, new Rect( 0, 0, tSize.x, tSize.y ), new Vector2( 0.5f, 0.5f ), 100.0f );

			// The uploaded bytes come from ProFile_Image.Image_Bytes, read from that component
			// rather than encoded from the new texture.
			TClient.Instance.Req_Update_ProFile( TUsers.Instance.Owner.NickName, 0, ProFile_Image.Image_Bytes );
		}
		SA_Singleton<AndroidCamera>.Instance.OnImagePicked      -= OnImagePicked;
	}
}
