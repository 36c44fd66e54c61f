/*
 * Runs the title screen panel. It wires the buttons to panel switches through the title manager
 * and runs sign-in for guest, Facebook or Google Play accounts. Each sign-in path ends by filling
 * TClient's Binding_* fields and calling Req_Login. Server replies then arrive through TEventArgs,
 * and OnEventArgs chains the title, level and leaderboard requests in that order. The busy window
 * stays up until the leaderboard reply, which hides it and refreshes the badges and login icons.
 * FNeed_Login_Account carries a pending Facebook login across an asynchronous Google Play
 * disconnect.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

using Ionic.Zlib;
using SimpleJson;
using Facebook.Unity;

public class TLogo_Plane : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is null while no panel exists; a second panel's
	/// Awake would overwrite it.
	/// </summary>
	public static TLogo_Plane Instance { get { return FInstance; } }
	private static TLogo_Plane FInstance;

	#region Property
	private Button Play_Button;
	private Button Strength_Button;
	private Button FaceBook_Button;
	private Button Google_Button;
	private Button LeaderBoard_Button;
	private Button RateUs_Button;
	private Button Options_Button;
	private Button Enemy_Button;

	/// <summary>
	/// Facebook visuals: the profile picture and Image1 are active only while the binding is
	/// "FacebookPlayer", and Image0 is active otherwise. The Google trio below follows the same
	/// pattern for "GooglePlayer".
	/// </summary>
	private TProFile_Image FaceBook_ProFile_Image;
	private Image FaceBook_Login_Image0;
	private Image FaceBook_Login_Image1;

	private TProFile_Image Google_ProFile_Image;
	private Image Google_Login_Image0;
	private Image Google_Login_Image1;

	private Text LeaderBoard_Player_CC_Text;

	private Image Point_Message_Image;
	private Text Point_Message_Text;

	private Image Enemy_Message_Image;
	private Text Enemy_Message_Text;
	#endregion
	/// <summary>
	/// Becomes true at the end of the first Show, so later Show calls while logged in skip asking
	/// for title data again.
	/// </summary>
	private bool FGet_Title_Data_Flag;
	/// <summary>
	/// Account to log into once a Google Play disconnect completes. The Facebook button sets it to
	/// "FacebookPlayer", and OnPlayerDisconnected consumes it and resets it to "GuestPlayer".
	/// </summary>
	private string FNeed_Login_Account = "GuestPlayer";

	#region Override
	/// <summary>
	/// Looks up every child widget by name and attaches click handlers. This runs before Start,
	/// which relies on these references to set the initial visibility.
	/// </summary>
	private void Awake()
	{
		FInstance = this;
		Enemy_Button = THelper.GetChild_Component<Button>(this.gameObject, "Enemy_Button");
		Enemy_Button.onClick.AddListener(() =>
		{
			TTitle_Manger.Instance.PlaySound(TTitle_Manger.TAudioClip_Ids.Press_Button);

			// A Body_Type of -1 sends the player to the chooser panel first and stores the real
			// destination in TChoose_Plane.Plane_Page. For example, Body_Type -1 plus an Enemy
			// click gives Plane_Id Choose_Plane and Plane_Page Enemy_Plane. The Play and Strength
			// buttons branch the same way.
			if (GameData.Instance.Body_Type == -1)
			{
				TChoose_Plane.Plane_Page = TTitle_Manger.TPlane_Ids.Enemy_Plane;
				TTitle_Manger.Instance.Plane_Id = TTitle_Manger.TPlane_Ids.Choose_Plane;
			}
			else
				TTitle_Manger.Instance.Plane_Id = TTitle_Manger.TPlane_Ids.Enemy_Plane;
		});

		Play_Button = THelper.GetChild_Component<Button>(this.gameObject, "Play_Button");
		Play_Button.onClick.AddListener(() =>
		{
		 	TTitle_Manger.Instance.PlaySound(TTitle_Manger.TAudioClip_Ids.Press_Button);

			if (GameData.Instance.Body_Type == -1)
			{
				TChoose_Plane.Plane_Page = TTitle_Manger.TPlane_Ids.Battle_Plane;
				TTitle_Manger.Instance.Plane_Id = TTitle_Manger.TPlane_Ids.Choose_Plane;
			}
			else
				TTitle_Manger.Instance.Plane_Id = TTitle_Manger.TPlane_Ids.Battle_Plane;
		});

		Strength_Button = THelper.GetChild_Component<Button>(this.gameObject, "Strength_Button");
		Strength_Button.onClick.AddListener(() =>
		{
		 	TTitle_Manger.Instance.PlaySound(TTitle_Manger.TAudioClip_Ids.Press_Button);

			if (GameData.Instance.Body_Type == -1)
			{
				TChoose_Plane.Plane_Page = TTitle_Manger.TPlane_Ids.Strength_Plane;
				TTitle_Manger.Instance.Plane_Id = TTitle_Manger.TPlane_Ids.Choose_Plane;
			}
			else
				TTitle_Manger.Instance.Plane_Id = TTitle_Manger.TPlane_Ids.Strength_Plane;
		});

		FaceBook_Button = THelper.GetChild_Component<Button>(this.gameObject, "FaceBook_Button");
		FaceBook_Button.onClick.AddListener(() =>
		{
		 	TTitle_Manger.Instance.PlaySound(TTitle_Manger.TAudioClip_Ids.Press_Button);
			TBusy_Window.Instance.Show();

			// There are three cases. If Google Play is connected, it disconnects and queues
			// Facebook as the next login. If Facebook is already logged in, it logs out and logs
			// back in as guest, so the button works as a toggle. Otherwise it starts a Facebook
			// login.
			if (GooglePlayConnection.Instance.IsConnected)
			{
				FNeed_Login_Account = "FacebookPlayer";
				// Removing each handler before adding it keeps exactly one subscription, however
				// many times the button is clicked.
				GooglePlayConnection.ActionPlayerConnected -= OnPlayerConnected;
				GooglePlayConnection.ActionPlayerDisconnected -= OnPlayerDisconnected;
				GooglePlayConnection.ActionConnectionResultReceived -= ActionConnectionResultReceived;

				GooglePlayConnection.ActionPlayerConnected += OnPlayerConnected;
				GooglePlayConnection.ActionPlayerDisconnected += OnPlayerDisconnected;
				GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;

				GooglePlayConnection.Instance.Disconnect();
			}
			else if (FB.IsLoggedIn)
			{
				FB.LogOut();

				TClient.Instance.Binding_Account = "GuestPlayer";
				TClient.Instance.Binding_UID = string.Empty;
				TClient.Instance.Binding_NickName = string.Empty;
				TClient.Instance.Binding_Image_Url = string.Empty;
				TClient.Instance.Req_Login();
			}
			else
			{
				// FB.Init completes asynchronously and OnInitComplete then requests the login, so
				// both branches end in OnFB_LoginResult.
				if (!FB.IsInitialized)
				{
					FB.Init(OnInitComplete, OnHideUnity);
				}
				else
				{
					List<string> permissions = new List<string>()
					{
						"public_profile", "email", "user_friends"
					};

					FB.LogInWithReadPermissions(permissions, OnFB_LoginResult);
				}
			}
		});

		Google_Button = THelper.GetChild_Component<Button>(this.gameObject, "Google_Button");
		Google_Button.onClick.AddListener(() =>
		{
			TTitle_Manger.Instance.PlaySound(TTitle_Manger.TAudioClip_Ids.Press_Button);
  		TBusy_Window.Instance.Show();

			// Logs out of Facebook first, then toggles Google Play. When connected, it
			// disconnects, and OnPlayerDisconnected falls back to a guest login unless a Facebook
			// login is pending. When not connected, it connects, and OnPlayerConnected binds the
			// Google account.
			if (FB.IsLoggedIn)
			{
				FB.LogOut();
			}

			if (GooglePlayConnection.Instance.IsConnected)
			{
				TBusy_Window.Instance.Show();
				GooglePlayConnection.ActionPlayerConnected -= OnPlayerConnected;
				GooglePlayConnection.ActionPlayerDisconnected -= OnPlayerDisconnected;
				GooglePlayConnection.ActionConnectionResultReceived -= ActionConnectionResultReceived;

				GooglePlayConnection.ActionPlayerConnected += OnPlayerConnected;
				GooglePlayConnection.ActionPlayerDisconnected += OnPlayerDisconnected;
				GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;

				GooglePlayConnection.Instance.Disconnect();
			}
			else
			{
				GooglePlayConnection.ActionPlayerConnected -= OnPlayerConnected;
				GooglePlayConnection.ActionPlayerDisconnected -= OnPlayerDisconnected;
				GooglePlayConnection.ActionConnectionResultReceived -= ActionConnectionResultReceived;

				GooglePlayConnection.ActionPlayerConnected += OnPlayerConnected;
				GooglePlayConnection.ActionPlayerDisconnected += OnPlayerDisconnected;
				GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;

				GooglePlayConnection.Instance.Connect();
			}
		});

		LeaderBoard_Button = THelper.GetChild_Component<Button>(this.gameObject, "LeaderBoard_Button");
		LeaderBoard_Button.onClick.AddListener(() =>
		{
		 	TTitle_Manger.Instance.PlaySound(TTitle_Manger.TAudioClip_Ids.Press_Button);
			TTitle_Manger.Instance.Plane_Id = TTitle_Manger.TPlane_Ids.LeaderBoard_Plane;
		});

		RateUs_Button = THelper.GetChild_Component<Button>(this.gameObject, "RateUs_Button");
		RateUs_Button.onClick.AddListener(() =>
		{
		 	TTitle_Manger.Instance.PlaySound(TTitle_Manger.TAudioClip_Ids.Press_Button);

			Application.OpenURL("market://details?id=com.mivotec.playjumper");
		});

		Options_Button = THelper.GetChild_Component<Button>(this.gameObject, "Options_Button");
		Options_Button.onClick.AddListener(() =>
		{
		 	TTitle_Manger.Instance.PlaySound(TTitle_Manger.TAudioClip_Ids.Press_Button);
			TTitle_Manger.Instance.Plane_Id = TTitle_Manger.TPlane_Ids.Options_Plane;
		});

		FaceBook_ProFile_Image = THelper.GetChild_Component<TProFile_Image>(this.gameObject, "FaceBook_ProFile_Image");
		FaceBook_Login_Image0 = THelper.GetChild_Component<Image>(this.gameObject, "FaceBook_Login_Image0");
		FaceBook_Login_Image1 = THelper.GetChild_Component<Image>(this.gameObject, "FaceBook_Login_Image1");

		Google_ProFile_Image = THelper.GetChild_Component<TProFile_Image>(this.gameObject, "Google_ProFile_Image");
		Google_Login_Image0 = THelper.GetChild_Component<Image>(this.gameObject, "Google_Login_Image0");
		Google_Login_Image1 = THelper.GetChild_Component<Image>(this.gameObject, "Google_Login_Image1");

		LeaderBoard_Player_CC_Text = THelper.GetChild_Component<Text>(this.gameObject, "LeaderBoard_Player_CC_Text");

		Point_Message_Image = THelper.GetChild_Component<Image>(this.gameObject, "Point_Message_Image");
		Point_Message_Text = THelper.GetChild_Component<Text>(this.gameObject, "Point_Message_Text");

		Enemy_Message_Image = THelper.GetChild_Component<Image>(this.gameObject, "Enemy_Message_Image");
		Enemy_Message_Text = THelper.GetChild_Component<Text>(this.gameObject, "Enemy_Message_Text");
	}

	/// <summary>
	/// Subscribes to server events and resets every login visual to the unbound look. The Enemy
	/// button stays hidden until a leaderboard reply reports a positive Enemy_CC.
	/// </summary>
	private void Start()
	{
		TEventArgs.OnEventArgs += OnEventArgs;

		FaceBook_ProFile_Image.gameObject.SetActive(false);
		FaceBook_Login_Image0.gameObject.SetActive(true);
		FaceBook_Login_Image1.gameObject.SetActive(false);

		Google_ProFile_Image.gameObject.SetActive(false);
		Google_Login_Image0.gameObject.SetActive(true);
		Google_Login_Image1.gameObject.SetActive(false);

		Point_Message_Image.gameObject.SetActive(false);

		Enemy_Button.gameObject.SetActive(false);
		Enemy_Message_Image.gameObject.SetActive(false);
	}

	/// <summary>
	/// Unsubscribes only while the GooglePlayConnection singleton still exists, so that singleton
	/// is not touched during teardown once it is gone. Then it drops the static instance.
	/// </summary>
	private void OnDestroy()
	{
		if (!SA_Singleton<GooglePlayConnection>.IsDestroyed) {
			GooglePlayConnection.ActionPlayerConnected -= OnPlayerConnected;
			GooglePlayConnection.ActionPlayerDisconnected -= OnPlayerDisconnected;
			GooglePlayConnection.ActionConnectionResultReceived -= ActionConnectionResultReceived;
		}

		TEventArgs.OnEventArgs -= OnEventArgs;

		FInstance = null;
	}

	/// <summary>
	/// Each Ret_* reply triggers the next request: login leads to title data, title data to level
	/// data, level data to leaderboard data. The busy window is re-shown at each step and hidden
	/// only when leaderboard data arrives.
	/// </summary>
	private void OnEventArgs(TEventArgs e)
	{
		switch (e.ID)
		{
			case TEventArgs.IDs.Ret_Login:
				TBusy_Window.Instance.Show();
				TTitle_Client.Instance.Req_Title_Data();
				break;
			case TEventArgs.IDs.Ret_Title_Data:
				TBusy_Window.Instance.Show();
				TLevel_Client.Instance.Req_Level_Data();
				break;
			case TEventArgs.IDs.Ret_Level_Data:
				TBusy_Window.Instance.Show();
				TLeaderBoard_Client.Instance.Req_LeaderBoard_Datas();
				break;

			case TEventArgs.IDs.Ret_LeaderBoard_Datas:
				TBusy_Window.Instance.Hiden();

				// Badge counts are capped at two digits. An Enemy_CC of 150 displays "99" and 7
				// displays "7", while 0 or less hides the Enemy button.
				if (TTitle_Client.Instance.Enemy_CC > 0)
				{
					Enemy_Message_Image.gameObject.SetActive(true);
					if (TTitle_Client.Instance.Enemy_CC > 99)
						Enemy_Message_Text.text = "99";
					else
						Enemy_Message_Text.text = string.Format("{0}", TTitle_Client.Instance.Enemy_CC);
					Enemy_Button.gameObject.SetActive(true);
				}
				else
					Enemy_Button.gameObject.SetActive(false);

				if (GameData.Instance.Point > 0)
				{
					Point_Message_Image.gameObject.SetActive(true);
					if (GameData.Instance.Point > 99)
						Point_Message_Text.text = "99";
					else
						Point_Message_Text.text = string.Format("{0}", GameData.Instance.Point);
				}
				else
					Point_Message_Image.gameObject.SetActive(false);

				// Shows the leaderboard total in the Print_KM_Number format with "+" appended.
				LeaderBoard_Player_CC_Text.text = THelper.Print_KM_Number(TLeaderBoard_Datas.Instance.Total_CC) + "+";

				// Any binding other than "FacebookPlayer" or "GooglePlayer", including
				// "GuestPlayer", gets the unbound look on both services.
				switch (TClient.Instance.Binding_Account)
				{
					case "FacebookPlayer":
						FaceBook_ProFile_Image.gameObject.SetActive(true);
						FaceBook_ProFile_Image.Show(TUsers.Instance.Owner.Image_Url);
						FaceBook_Login_Image0.gameObject.SetActive(false);
						FaceBook_Login_Image1.gameObject.SetActive(true);

						Google_ProFile_Image.gameObject.SetActive(false);
						Google_Login_Image0.gameObject.SetActive(true);
						Google_Login_Image1.gameObject.SetActive(false);
						break;

					case "GooglePlayer":
						FaceBook_ProFile_Image.gameObject.SetActive(false);
						FaceBook_Login_Image0.gameObject.SetActive(true);
						FaceBook_Login_Image1.gameObject.SetActive(false);

						Google_ProFile_Image.gameObject.SetActive(true);
						Google_ProFile_Image.Show(TUsers.Instance.Owner.Image_Url);
						Google_Login_Image0.gameObject.SetActive(false);
						Google_Login_Image1.gameObject.SetActive(true);
						break;

					default:
						FaceBook_ProFile_Image.gameObject.SetActive(false);
						FaceBook_Login_Image0.gameObject.SetActive(true);
						FaceBook_Login_Image1.gameObject.SetActive(false);

						Google_ProFile_Image.gameObject.SetActive(false);
						Google_Login_Image0.gameObject.SetActive(true);
						Google_Login_Image1.gameObject.SetActive(false);
						break;
				}
				break;

			case TEventArgs.IDs.Ret_Update_ProFile:
				break;
		  default:
			  break;
		}
  }

	/// <summary>
	/// In Unity, Escape also reports the Android back button. It moves to the ExitGame scene
	/// through the curtain transition.
	/// </summary>
	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
		 	TCurtainScript.Instance.GoToScene("ExitGame", TCurtainScript.Instance.transform.position);
		}
	}
	#endregion
	#region Method
	/// <summary>
	/// Stretches the panel to fill its parent except a 64-unit strip at the bottom (offsetMin y =
	/// 64), then activates it and plays the title music. If a session exists, it only refreshes the
	/// count and fetches title data on the first showing. Otherwise it logs in again with the
	/// stored binding account.
	/// </summary>
	public void Show()
	{
    RectTransform RT = this.gameObject.GetComponent<RectTransform>();
    RT.anchorMax = new Vector2(1f, 1f);
    RT.anchorMin = new Vector2(0f, 0f);
    RT.offsetMax = new Vector2(0f, 0f);
    RT.offsetMin = new Vector2(0f, 64f);

    this.gameObject.SetActive(true);
		THelper.PlayMusic("bgm/title");

		if (TSend_Cmd.Is_Login())
		{
			LeaderBoard_Player_CC_Text.text = THelper.Print_KM_Number(TLeaderBoard_Datas.Instance.Total_CC) + "+";

			if (!FGet_Title_Data_Flag)
		  		TTitle_Client.Instance.Req_Title_Data();
		}
		else
		{
			LeaderBoard_Player_CC_Text.text = "...";

			TBusy_Window.Instance.Show();

			// Only these three binding values start a login here. Any other value leaves the busy
			// window shown with no request sent.
			switch (TClient.Instance.Binding_Account)
			{
				case "GooglePlayer":
					GooglePlayConnection.ActionPlayerConnected -= OnPlayerConnected;
					GooglePlayConnection.ActionPlayerDisconnected -= OnPlayerDisconnected;
					GooglePlayConnection.ActionConnectionResultReceived -= ActionConnectionResultReceived;

					GooglePlayConnection.ActionPlayerConnected += OnPlayerConnected;
					GooglePlayConnection.ActionPlayerDisconnected += OnPlayerDisconnected;
					GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;

					GooglePlayConnection.Instance.Connect();
					break;

				case "FacebookPlayer":
					if (!FB.IsInitialized)
					{
						FB.Init(OnInitComplete, OnHideUnity);
					}
					else
					{
						List<string> permissions = new List<string>()
						{
							"public_profile", "email", "user_friends"
						};

						FB.LogInWithReadPermissions(permissions, OnFB_LoginResult);
					}
					break;

				case "GuestPlayer":
					TClient.Instance.Req_Login();
					break;
			}
		}

		// Uses the same 99 cap as the leaderboard reply. This lets the badge appear before any
		// server reply arrives.
		if (GameData.Instance.Point > 0)
		{
			Point_Message_Image.gameObject.SetActive(true);
			if (GameData.Instance.Point > 99)
				Point_Message_Text.text = "99";
			else
				Point_Message_Text.text = string.Format("{0}", GameData.Instance.Point);
		}
		else
			Point_Message_Image.gameObject.SetActive(false);
		FGet_Title_Data_Flag = true;
	}

	public void Hiden() { this.gameObject.SetActive(false); }

	/// <summary>
	/// Copies the Google player's id, name and icon URL into the binding, then logs in. The login
	/// reply continues the OnEventArgs chain.
	/// </summary>
	private void OnPlayerConnected()
	{
		TClient.Instance.Binding_Account = "GooglePlayer";
		TClient.Instance.Binding_UID = GooglePlayManager.Instance.player.playerId;
		TClient.Instance.Binding_NickName = GooglePlayManager.Instance.player.name;
		TClient.Instance.Binding_Image_Url = GooglePlayManager.Instance.player.iconImageUrl;
     	TClient.Instance.Req_Login();
		TBusy_Window.Instance.Show();
	}

	/// <summary>
	/// Clears the binding back to guest. If the Facebook button queued a login, it resets the flag
	/// first so the queued login runs only once, then starts Facebook login. Otherwise it logs in
	/// as guest.
	/// </summary>
	private void OnPlayerDisconnected()
	{
		TClient.Instance.Binding_Account = "GuestPlayer";
		TClient.Instance.Binding_UID = string.Empty;
		TClient.Instance.Binding_NickName = string.Empty;
		TClient.Instance.Binding_Image_Url = string.Empty;

		switch (FNeed_Login_Account)
		{
			case "FacebookPlayer":
				FNeed_Login_Account = "GuestPlayer";
				if (!FB.IsInitialized)
				{
					FB.Init(OnInitComplete, OnHideUnity);
				}
				else
				{
					List<string> permissions = new List<string>()
					{
						"public_profile", "email", "user_friends"
					};

					FB.LogInWithReadPermissions(permissions, OnFB_LoginResult);
				}
				break;

			default:
				TClient.Instance.Req_Login();
				break;
		}
	}

	/// <summary>
	/// Successful results are handled by OnPlayerConnected, so they return here. Only
	/// INVALID_ACCOUNT and CANCELED fall back to a guest login; any other failure code changes
	/// nothing here.
	/// </summary>
	void ActionConnectionResultReceived(GooglePlayConnectionResult result)
	{
		if (result.IsSuccess) return;
		switch (result.code) {
			case GP_ConnectionResultCode.INVALID_ACCOUNT:
			case GP_ConnectionResultCode.CANCELED:
				TClient.Instance.Binding_Account = "GuestPlayer";
				TClient.Instance.Binding_UID = string.Empty;
				TClient.Instance.Binding_NickName = string.Empty;
				TClient.Instance.Binding_Image_Url = string.Empty;
			  TClient.Instance.Req_Login();
				break;
		}
	}

	/// <summary>
	/// Continuation of FB.Init, requesting the same read permissions as the direct login paths.
	/// </summary>
	private void OnInitComplete()
	{
		List<string> permissions = new List<string>()
		{
			"public_profile", "email", "user_friends"
		};

		FB.LogInWithReadPermissions(permissions, OnFB_LoginResult);
	}

	private void OnHideUnity(bool isGameShown) { }

	/// <summary>
	/// A null result, an error, a cancellation or an empty raw body falls back to a guest login, so
	/// a failed Facebook attempt still ends in Req_Login. On success it fetches the user's own
	/// profile.
	/// </summary>
	private void OnFB_LoginResult(IResult result)
	{
		if (
			result == null ||

			!string.IsNullOrEmpty(result.Error) ||
			result.Cancelled ||
			string.IsNullOrEmpty(result.RawResult)
		)
		{
			TClient.Instance.Binding_Account = "GuestPlayer";
			TClient.Instance.Binding_UID = string.Empty;
			TClient.Instance.Binding_NickName = string.Empty;
			TClient.Instance.Binding_Image_Url = string.Empty;
			TClient.Instance.Req_Login();
			return;
		}

		FB.API("/me", HttpMethod.GET, OnFB_me);
	}

	private void OnFB_me(IResult result)
	{
		if (
			result == null ||

			!string.IsNullOrEmpty(result.Error) ||
			result.Cancelled ||
			string.IsNullOrEmpty(result.RawResult)
		)
		{
			TClient.Instance.Binding_Account = "GuestPlayer";
			TClient.Instance.Binding_UID = string.Empty;
			TClient.Instance.Binding_NickName = string.Empty;
			TClient.Instance.Binding_Image_Url = string.Empty;
			TClient.Instance.Req_Login();
			return;
		}

		// Reads "id" and "name" by key. The "as string" cast yields null when a key holds a
		// non-string value.
		var jsonObject = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(result.RawResult);

		TClient.Instance.Binding_Account = "FacebookPlayer";
		TClient.Instance.Binding_UID = jsonObject["id"] as string;
		TClient.Instance.Binding_NickName = jsonObject["name"] as string;
		// Builds the 128 by 128 Graph API profile picture address from the user id just stored.
		TClient.Instance.Binding_Image_Url = string.Format("https://graph.facebook.com/{0}/picture?width=128&height=128", TClient.Instance.Binding_UID);

		TClient.Instance.Req_Login();
	}
	#endregion
}
