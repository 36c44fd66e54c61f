// Stand-ins for the Android plug-in classes: SA_Singleton, Google Play sign-in (GooglePlayConnection,
// GooglePlayManager, GooglePlayConnectionResult, GP_ConnectionResultCode), the gallery
// (AndroidCamera, AndroidImagePickResult) and AdMob (AndroidAdMobController, GoogleMobileAdBanner,
// GADBannerSize, AndroidMonth). Settings: GOOGLE_PLAYER "ID:NAME[:ICON_URL]" is the player that a
// connection signs in (without it the connection is CANCELED); GALLERY_PICTURE is the picture file
// the gallery returns (without it nothing is picked). Ads are recorded in Engine.Host.Log.
using System;
using System.IO;
using UnityEngine;

public class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    static T FInstance;
    static bool FIs_Destroyed;

    /// <summary>Made on first use on an object kept across scenes.</summary>
    public static T Instance
    {
        get
        {
            if (FInstance == null)
            {
                GameObject go = new GameObject(typeof(T).Name);
                DontDestroyOnLoad(go);
                FInstance = go.AddComponent<T>();
                FIs_Destroyed = false;
            }
            return FInstance;
        }
    }

    public static bool IsDestroyed { get { return FIs_Destroyed; } }

    void OnDestroy() { FIs_Destroyed = true; }
}

public enum GP_ConnectionResultCode { SUCCESS, CANCELED, INVALID_ACCOUNT }

public class GooglePlayConnectionResult
{
    public GP_ConnectionResultCode code;
    public bool IsSuccess { get { return code == GP_ConnectionResultCode.SUCCESS; } }
}

public class GooglePlayerTemplate
{
    public string playerId;
    public string name;
    public string iconImageUrl;
}

public class GooglePlayManager : SA_Singleton<GooglePlayManager>
{
    public GooglePlayerTemplate player;
}

public class GooglePlayConnection : SA_Singleton<GooglePlayConnection>
{
    public static Action ActionPlayerConnected = delegate { };
    public static Action ActionPlayerDisconnected = delegate { };
    public static Action<GooglePlayConnectionResult> ActionConnectionResultReceived = delegate { };

    public bool IsConnected { get; private set; }

    internal static void Reset()
    {
        ActionPlayerConnected = delegate { };
        ActionPlayerDisconnected = delegate { };
        ActionConnectionResultReceived = delegate { };
    }

    public void Connect()
    {
        string p = Environment.GetEnvironmentVariable("GOOGLE_PLAYER");
        if (string.IsNullOrEmpty(p) || !p.Contains(':'))
        {
            ActionConnectionResultReceived(new GooglePlayConnectionResult { code = GP_ConnectionResultCode.CANCELED });
            return;
        }
        string[] f = p.Split(':', 3);
        GooglePlayManager.Instance.player = new GooglePlayerTemplate { playerId = f[0], name = f[1], iconImageUrl = f.Length > 2 ? f[2] : string.Empty };
        IsConnected = true;
        ActionConnectionResultReceived(new GooglePlayConnectionResult { code = GP_ConnectionResultCode.SUCCESS });
        ActionPlayerConnected();
    }

    public void Disconnect()
    {
        IsConnected = false;
        ActionPlayerDisconnected();
    }
}

public class AndroidImagePickResult
{
    public bool IsSucceeded;
    public Texture2D Image;
}

public class AndroidCamera : SA_Singleton<AndroidCamera>
{
    public event Action<AndroidImagePickResult> OnImagePicked = delegate { };

    public void GetImageFromGallery()
    {
        string file = Environment.GetEnvironmentVariable("GALLERY_PICTURE");
        AndroidImagePickResult result = new AndroidImagePickResult();
        if (!string.IsNullOrEmpty(file) && File.Exists(file))
        {
            result.Image = new Texture2D(2, 2, TextureFormat.ARGB32, false);
            result.IsSucceeded = result.Image.LoadImage(File.ReadAllBytes(file));
        }
        // The result is delivered before GetImageFromGallery returns, whereas the plug-in reports
        // only after the user leaves the gallery.
        OnImagePicked(result);
    }
}

public enum AndroidMonth { MARCH = 3 }

public enum GADBannerSize { SMART_BANNER }

public class GoogleMobileAdBanner
{
    public bool IsOnScreen { get; private set; }
    public void Show() { IsOnScreen = true; Engine.Host.Record("ad banner shown"); }
    public void Hide() { IsOnScreen = false; Engine.Host.Record("ad banner hidden"); }
}

public class AndroidAdMobController
{
    public static readonly AndroidAdMobController Instance = new AndroidAdMobController();

    /// <summary>
    /// Init and the targeting calls below ignore their arguments and do nothing in this stub,
    /// whereas the plug-in passes them on to AdMob.
    /// </summary>
    public void Init(string bannerUnitId) { }
    public void SetInterstisialsUnitID(string unitId) { }
    public void AddKeyword(string keyword) { }
    public void SetBirthday(int year, AndroidMonth month, int day) { }
    public void TagForChildDirectedTreatment(bool tag) { }
    public void AddTestDevice(string deviceId) { }

    public GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size) { return new GoogleMobileAdBanner(); }

    public void StartInterstitialAd() { Engine.Host.Record("ad interstitial"); }
}
