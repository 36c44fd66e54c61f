/*
 * Collects static helpers for a Unity game: name-based scene lookups that can throw on a miss,
 * Unix and relative time formatting, number and rank text, color and RectTransform math, MD5 and
 * format checks, and settings kept in PlayerPrefs. Music calls go through MusicManager and are
 * gated by the persisted music flag and a shared pause field. One-shot sounds are played from a
 * cached AudioListener. Ad display is gated by AD_Height, which reads the static
 * Remove_AD_DateTime. The ad banner is created lazily on first access, and interstitials are
 * rate-limited by a stored Time.time value.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using System.Security.Cryptography;
using SimpleJson;
using UnityEngine;
using UnityEngine.Advertisements;

public class THelper
{ 
    /// <summary>
    /// Each constant's name spells its value in four binary digits, e.g. b1010 is 10.
    /// </summary>
    public const byte b0000 = 0;
    public const byte b0001 = 1;
    public const byte b0010 = 2;
    public const byte b0011 = 3;
    public const byte b0100 = 4;
    public const byte b0101 = 5;
    public const byte b0110 = 6;
    public const byte b0111 = 7;
    public const byte b1000 = 8;
    public const byte b1001 = 9;
    public const byte b1010 = 10;
    public const byte b1011 = 11;
    public const byte b1100 = 12;
    public const byte b1101 = 13;
    public const byte b1110 = 14;
    public const byte b1111 = 15;

    public const bool Unity_Ads_TestMode = false;
    public const string AppID = "com.mivotec.playjumper";

    /// <summary>
    /// Date text read by AD_Height: empty means ads stay on, and a date in the future turns them
    /// off until that moment passes.
    /// </summary>
    public static string Remove_AD_DateTime = string.Empty;

    public const string MY_BANNERS_AD_UNIT_ID = "YOUR_BANNER_AD_UNIT_ID";
    public const string MY_INTERSTISIALS_AD_UNIT_ID = "YOUR_INTERSTITIAL_AD_UNIT_ID";

    /// <summary>
    /// GameObject.Find returns only active objects, so an inactive one counts as missing: it throws
    /// by default, or returns null when throw_error is false.
    /// </summary>
    public static GameObject Get_GameObject(string _name, bool throw_error = true)
    {
        GameObject _go = GameObject.Find(_name);

        if (_go == null && throw_error)
        {
            throw new System.Exception(_name + "(game object) is null !!!");
        }

        return _go;
    }

    /// <summary>
    /// Finds the object by name, then its component of type T; if either lookup fails it throws, or
    /// returns null when throw_error is false.
    /// </summary>
    public static T Get_Component<T>(string _name, bool throw_error = true) where T : Component
    {
        GameObject _go = GameObject.Find(_name);

        if (_go == null)
        {
            if (throw_error)
                throw new System.Exception(_name + "(game object) is null !!!");
            return null;
        }

        Component _component = _go.GetComponent<T>();

        if (_component == null)
        {
            if (throw_error)
                throw new System.Exception(_go.name + "(game object) is null !!!");
            return null;
        }
        else
        {
            return (T)_component;
        }
    }

    /// <summary>
    /// Whole seconds since the Unix epoch, truncated toward zero by the cast.
    /// </summary>
    public static long UnixTimeNow() {
        return (long)(System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0)).TotalSeconds;
    }

    /// <summary>
    /// Same as UnixTimeNow but in milliseconds, also truncated.
    /// </summary>
    public static long UnixMillisecondsNow() {
        return (long)(System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0)).TotalMilliseconds;
    }

    /// <summary>
    /// 將C#秒數轉換為DateTime, 轉換後變為當地時間 
    /// </summary>
    /// <param name="unixTimeStamp">Unix秒數</param>
    /// <returns>DateTime時間</returns>
    public static DateTime UnixTimeStampToDateTime(double unixTimeStamp) {
        // The epoch is built as UTC, so ToLocalTime shifts the result into the device's zone; e.g.
        // 3600 gives one hour past the epoch, then moved by the local UTC offset.
        DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
        dt = dt.AddSeconds(unixTimeStamp).ToLocalTime();
        return dt;
    }
    /// <summary>
    /// 目前(2018/3/8)的AD廣告版位高度
    /// </summary>
    public static int AD_Height {
        get {
            DateTime dt;
            try {
                // A default DateTime is the minimum value, so with no removal date the comparison
                // below always yields 108, meaning ads are shown.
                dt = new DateTime();
                if (!string.IsNullOrEmpty(Remove_AD_DateTime))
                    dt = Convert.ToDateTime(Remove_AD_DateTime);
            }
            catch (System.FormatException) {
                // Unparseable text falls back to now, which also yields 108.
                dt = DateTime.Now;
            }

            // Returns 0 only while the current local time is still before the parsed removal date;
            // callers treat 0 as ads off.
            DateTime _now = System.DateTime.Now;
            if (System.DateTime.Compare(_now, dt) >= 0)
                return 108;
            else
                return 0;
        }
    }

    /// <summary>
    /// 輸入unixTimeStamp回傳時間,例如(-500 -> 20分鐘前)
    /// </summary>
    /// <param name="time">unixTimeStamp</param>
    /// <returns></returns>
    public static string Print_DateTime(int time) {
        // The int is read as Unix seconds, converted to local time, then formatted by the
        // relative-time overload.
        var dateTime = UnixTimeStampToDateTime(time);
        return Print_DateTime(dateTime);
    }

    /// <summary>
    /// Parses with Convert.ToDateTime; a FormatException is logged and yields an empty string.
    /// </summary>
    public static string Print_DateTime(string _str) {
        try {
            return Print_DateTime(Convert.ToDateTime(_str));
        }
        catch (System.FormatException _exception) {
            Debug.Log(_exception.Message);
            return string.Empty;
        }
    }


    /// <summary>
    /// 輸入傳入第幾秒, 回傳分:秒
    /// </summary>
    /// <param name="_time"></param>
    /// <returns></returns>
    public static string Print_Timer(float _time) {
        // The int cast drops the fraction, and the third field is hundredths: 65.5 gives 01:05.50.
        // Minutes are not capped at 59, so 3700 gives 61:40.00.
        int _min = (int)_time / 60;
        int _sec = (int)_time % 60;
        int _dec = (int)(_time * 100 % 100);
        return string.Format("{0:00}:{1:00}.{2:00}", _min, _sec, _dec);
    }

    /// <summary>
    /// 輸入傳入第幾秒然後回傳'時:分:秒'的格式 超過一天會回傳出 N天
    /// </summary>
    public static string Print_Hour_Time(long _sec) {
        // A negative remaining time shows as zero.
        if (_sec < 0)
            return "00:00:00";
        // Only spans strictly longer than one day switch to a fractional day count with the day
        // suffix: 129600 gives 1.5 and 172800 gives 2. Exactly 86400 falls through and shows
        // 24:00:00.
        if (_sec > 60 * 60 * 24) {
            return string.Format("{0:#.#}天", _sec / (60 * 60 * 24f));
        }

        // Peels off seconds, then minutes, dividing _sec in place each step: 3725 gives 5 s, then
        // 62 gives 2 m, then 1 h, so 01:02:05.
        int _s = (int)(_sec % 60); _sec /= 60;
        int _m = (int)(_sec % 60); _sec /= 60;
        int _h = (int)(_sec);
        return string.Format("{0:00}:{1:00}:{2:00}", _h, _m, _s);
    }

    /// <summary>
    /// 列印出 ex:(小於一天:回傳時間差(01:11:22)）,(大於一天: N天)
    /// </summary>
    public static string Print_Waiting_Time(string _str) {
        try {
            // Time left until the parsed date, formatted by Print_Hour_Time, so past dates show
            // 00:00:00. On a parse failure the exception message itself is returned as the text.
            var _remain_time = Convert.ToDateTime(_str) - DateTime.Now;
            return Print_Hour_Time((long)_remain_time.TotalSeconds);
        }
        catch (System.FormatException _exception) {
            return _exception.Message;
        }
    }


    public static string Print_DateTime(DateTime date) {
        // Each branch tests the total elapsed seconds but prints the matching TimeSpan component:
        // 100 s gives "a minute ago", 50 min gives "an hour ago", 30 h gives "yesterday", and
        // three days or more print the absolute date.
        TimeSpan _ts = DateTime.Now - date;
        double _detla = _ts.TotalSeconds;

        // A date in the future reports "Now" rather than a negative span.
        if (_detla < 0)
            return "Now";

        if (_detla < 1 * 60)
            return _ts.Seconds == 1 ? "one second ago" : _ts.Seconds + " seconds ago";

        if (_detla < 2 * 60)
            return "a minute ago";

        if (_detla < 45 * 60)
            return _ts.Minutes + " minutes ago";

        if (_detla < 90 * 60)
            return "an hour ago";

        if (_detla < 24 * 60 * 60)
            return _ts.Hours + " hours ago";

        if (_detla < 48 * 60 * 60)
            return "yesterday";

        if (_detla < 3 * 24 * 60 * 60)
            return _ts.Days + " days ago";
        else
            return date.ToString("yyyy/MM/dd HH:mm:ss");
    }

    static GameObject _getChild_GameObject(GameObject _obj, string _name) {
        // GetComponentsInChildren returns the object itself first, then its active descendants in
        // depth-first order, so the first name match in that order wins, possibly _obj itself.
        Transform[] _children = _obj.transform.GetComponentsInChildren<Transform>();

        GameObject _final_child = null;
        foreach (var _child in _children) {
            _final_child = _child.gameObject;
            if (_final_child.name == _name)
                break;

            // Cleared after every non-matching node, so null is returned when the loop ends
            // without a match.
            _final_child = null;
        }
        return _final_child;
    }

    /// <summary>
    /// 由上向下找,尋找_parent的所有child, 優先讓第一個找到的為主
    /// </summary>
    /// <param name="_parent"></param>
    /// <param name="_name"></param>
    /// <param name="throw_error"></param>
    /// <returns></returns>
    public static GameObject GetChild_GameObject(GameObject _parent, string _name, bool throw_error = true) {
        GameObject _child = _getChild_GameObject(_parent, _name);

        // A missing child throws only when throw_error is true; otherwise null is passed back.
        if (throw_error && _child == null)
            throw new System.Exception(_parent.name + " Child " + _name + "(game object) is null !!!");

        return _child;
    }

    public static T GetChild_Component<T>(GameObject _parent, string _name, bool throw_error = true) where T : Component {
        GameObject _final_child = GetChild_GameObject(_parent, _name, throw_error);

        // Reached only when throw_error is false, since otherwise GetChild_GameObject has already
        // thrown.
        if (_final_child == null) {
            return null;
        }

        Component _component = _final_child.GetComponent<T>();

        if (throw_error && _component == null)
            throw new System.Exception(_final_child.name + " Child " + _name + " is null !!!");

        return (T)_component;
    }

    public static void Exit() {
        Application.Quit();
    }

    /// <summary>
    /// 實作 MD5 hash 的生成演算法
    /// </summary>
    /// <param name="_bytes"></param>
    /// <returns></returns>
    public static string MD5Hash(byte[] _bytes) {
        //宣告 MD5CryptoServiceProvider 物件
        System.Security.Cryptography.MD5 _md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();

        //設定要轉換的位元組值
        _md5.ComputeHash(_bytes);

        //取得計算後的雜湊碼, 使用變數為 Byte[], 因為每個字元為兩個Byte
        byte[] _hash = _md5.Hash;

        //宣告 StringBuilder 字串
        StringBuilder _builder = new StringBuilder();
        // Each byte becomes two lowercase hex digits, giving a 32-character string for the 16-byte
        // digest.
        for (int i = 0; i < _hash.Length; i++) {
            //將 Byte類型轉換為 x2 的字串格式
            _builder.Append(_hash[i].ToString("x2"));
        }

        // Return the hexadecimal string.
        return _builder.ToString();
    }

    /// <summary>
    /// 實作 MD5 hash 的生成演算法
    /// </summary>
    /// <param name="text"></param>
    /// <returns></returns>
    public static string MD5Hash(string text) {
        // ASCII encoding replaces any non-ASCII character with '?', so such strings hash as if
        // those characters were question marks.
        return MD5Hash(Encoding.ASCII.GetBytes(text));
    }

    /// <summary>
    /// 將Email變成有 『@』 『.』 兩個字元
    /// </summary>
    /// <param name="strEmail"></param>
    /// <returns></returns>
    public static bool IsEmail(string strEmail) {
        if (string.IsNullOrEmpty(strEmail))
            return false;
        System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"^([a-zA-Z0-9_\-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9\-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$");
        return regex.IsMatch(strEmail);
    }

    /// <summary>
    /// 判斷是否為URL格式
    /// </summary>
    /// <param name="strUrl"></param>
    /// <returns></returns>
    public static bool IsUrl(string strUrl) {
        if (string.IsNullOrEmpty(strUrl))
            return false;
        // The pattern is not anchored, so any text that contains an http or https URL with at
        // least one dot in the host returns true.
        System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"http(s)?://([\w-]+\.)+[\w-]+(/[\w- ./?%&=]*)?");
        return regex.IsMatch(strUrl);
    }

    //----------------------------------------------
    /// <summary>
    /// 提供外部設定Sound大小接口
    /// </summary>
    private static float mGlobalVolume = 1f;

    /// <summary>
    /// 提供外部設定Sound大小接口
    /// </summary>
    public static float soundVolume {
        // Loads the "Sound" preference once and caches it, with mLoaded shared with the setter.
        // This key is separate from the "Sound_Volume" slider key.
        get {
            if (!mLoaded) {
                mLoaded = true;
                mGlobalVolume = PlayerPrefs.GetFloat("Sound", 1f);
            }
            return mGlobalVolume;
        }
        set {
            // Reading soundVolume here forces the one-time load before the comparison, so setting
            // an unchanged value writes nothing to PlayerPrefs.
            if (soundVolume != value) {
                mLoaded = true;
                mGlobalVolume = value;
                PlayerPrefs.SetFloat("Sound", value);
            }
        }
    }

    /// <summary>
    /// 判斷音樂是否播放中
    /// </summary>
    /// <returns></returns>
    public static bool isPlayMusic() {
        return MusicManager.isPlaying();
    }
    
    /// <summary>
    /// 播放音樂
    /// </summary>
    /// <param name="clip">音樂檔名</param>
    /// <param name="fadeOut">是否需要淡出</param>
    /// <param name="fadeIn">是否需要淡入</param>
    public static void PlayMusic(AudioClip clip, float fadeOut = 0f, float fadeIn = 0f, Boolean loop = false) {
        // While paused, this overload plays nothing. Unlike the string overload, it ignores
        // Music_Flag and does not record a track name.
        if (FPauseMusic) {
            return;
        }
        MusicManager.play(clip, fadeOut, fadeIn);
        // The volume is reapplied after each play; Music_Volume is 0 when the music flag is off.
        MusicManager.setVolume(THelper.Music_Volume, 0f);
        MusicManager.setLoop(loop);
    }

    public static bool isPauseMusic() {
        return FPauseMusic;
    }

    public static void StopMusic() {
        // Clearing the remembered name lets a later PlayMusic with the same name start it again.
        FMusic_name = string.Empty;
        MusicManager.stop(0f);
    }

    public static void PauseMusic() {
        // With music switched off, pause and unpause do nothing and the pause field keeps its
        // value.
        if (!THelper.Music_Flag)
            return;

        FPauseMusic = true;
        MusicManager.pause();
    }

    public static void UnpauseMusic() {
        if (!THelper.Music_Flag)
            return;

        MusicManager.unpause();
        FPauseMusic = false;
    }

    private static string FMusic_name = string.Empty;
    public static void PlayMusic(string name, float fadeOut = 0f, float fadeIn = 0f, Boolean loop = false) {
        if (!THelper.Music_Flag)
            return;

        // Repeated requests for the current track are ignored, so calling this every frame does
        // not restart it.
        if (FMusic_name == name)
            return;

        FMusic_name = name;

        // Starting a named track clears any pause, which also lets the clip overload play again.
        FPauseMusic = false;

        MusicManager.play(name, fadeOut, fadeIn);
        MusicManager.setVolume(THelper.Music_Volume, 0f);
        MusicManager.setLoop(loop);
    }
    
    /// <summary>
    /// Cached listener that one-shot sounds are played from; it is found again whenever it is
    /// missing or inactive.
    /// </summary>
    static AudioListener mListener;
    /// <summary>
    /// Set once soundVolume has read its preference.
    /// </summary>
    static bool mLoaded;
    static bool FPauseMusic = false;

    public static AudioSource PlaySound(AudioClip clip) {
        return PlaySound(clip, 1f);
    }

    public static AudioSource PlaySound(AudioClip clip, float volume) {
        // The effective level is the scale times Sound_Volume, and then times soundVolume in the
        // three-argument overload. Slider 0.5, scale 1 and soundVolume 1 give 0.5; sound switched
        // off gives 0.
        return PlaySound(clip, THelper.Sound_Volume * volume, 1f);
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Diagnostics.DebuggerHidden]
    static public bool GetActive(GameObject go) {
        // Unity's bool conversion treats a destroyed object as false, as well as null.
        return go && go.activeInHierarchy;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Diagnostics.DebuggerHidden]
    static public bool GetActive(Behaviour mb) {
        return mb && mb.enabled && mb.gameObject.activeInHierarchy;
    }
    public static AudioSource PlaySound(AudioClip clip, float volume, float pitch) {
        // Multiplied again by the persisted global volume; the result is played only above 0.01.
        volume *= soundVolume;

        if (clip != null && volume > 0.01f) {
            // The cached listener is replaced by the first active one found. If there is none, an
            // AudioListener is added to the main camera or, failing that, to any camera.
            if (mListener == null || !GetActive(mListener)) {
                AudioListener[] listeners = UnityEngine.Object.FindObjectsOfType(typeof(AudioListener)) as AudioListener[];

                if (listeners != null) {
                    for (int i = 0; i < listeners.Length; ++i) {
                        if (GetActive(listeners[i])) {
                            mListener = listeners[i];
                            break;
                        }
                    }
                }

                if (mListener == null) {
                    Camera cam = Camera.main;
                    if (cam == null) cam = UnityEngine.Object.FindObjectOfType(typeof(Camera)) as Camera;

                    if (cam != null)
                        mListener = cam.gameObject.AddComponent<AudioListener>();
                }
            }

            // Sounds play from an AudioSource on the listener's own object, created on first use,
            // so the pitch set here stays until a later call sets it. Returns null when the clip
            // is null, the volume is too low, or no usable listener exists.
            if (mListener != null && mListener.enabled && GetActive(mListener.gameObject)) {
                AudioSource source = mListener.GetComponent<AudioSource>();
                if (source == null) source = mListener.gameObject.AddComponent<AudioSource>();

                source.pitch = pitch;
                source.PlayOneShot(clip, volume);
                return source;
            }
        }

        return null;
    }

    /// <summary>
    /// my和other交換內容
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="my"></param>
    /// <param name="other"></param>
    public static void Swap<T>(ref T my, ref T other) {
        T tmp = my; my = other; other = tmp;
    }

    /// <summary>
    /// 音樂矩陣開關
    /// </summary>
    public static bool Music_Flag {
        get {
            // A missing key is first written as 1, so music defaults to on and the key exists
            // after the first read.
            if (!PlayerPrefs.HasKey("Music_Flag"))
                PlayerPrefs.SetInt("Music_Flag", 1);
            return PlayerPrefs.GetInt("Music_Flag") == 0 ? false : true;
        }
        set {
            if (value == true)
                PlayerPrefs.SetInt("Music_Flag", 1);
            else
                PlayerPrefs.SetInt("Music_Flag", 0);
        }
    }

    /// <summary>
    /// 音樂BGM編號開關
    /// </summary>
    public static int Music_Bgm_No {
        get {
            // -1 is stored and returned when no track number has been saved.
            if (!PlayerPrefs.HasKey("Music_Bgm_No"))
                PlayerPrefs.SetInt("Music_Bgm_No", -1);
            return PlayerPrefs.GetInt("Music_Bgm_No");
        }
        set {
            PlayerPrefs.SetInt("Music_Bgm_No", value);
        }
    }

    /// <summary>
    /// 音樂滑桿控制開關
    /// </summary>
    public static float Music_Silder_Volume {
        get {
            // The slider value is stored under "Music_Volume" and defaults to 1.
            if (!PlayerPrefs.HasKey("Music_Volume"))
                PlayerPrefs.SetFloat("Music_Volume", 1f);
            return PlayerPrefs.GetFloat("Music_Volume");
        }
        set {
            PlayerPrefs.SetFloat("Music_Volume", value);
        }
    }
    /// <summary>
    /// 音樂音量開關
    /// </summary>
    public static float Music_Volume {
        get {
            // Effective music level: the slider value when the flag is on, otherwise 0.
            return Music_Flag ? Music_Silder_Volume : 0;
        }
    }

    /// <summary>
    /// 幾關以前的 Shadow 開關
    /// </summary>
    public static bool Puzzle_Shadow_Flag {
        get {
            // Defaults to on; stored as 1 or 0.
            if (!PlayerPrefs.HasKey("Puzzle_Shadow_Flag"))
                PlayerPrefs.SetInt("Puzzle_Shadow_Flag", 1);
            return PlayerPrefs.GetInt("Puzzle_Shadow_Flag") == 0 ? false : true;
        }
        set {
            PlayerPrefs.SetInt("Puzzle_Shadow_Flag", value ? 1 : 0);
        }
    }

    /// <summary>
    /// 音效矩陣開關
    /// </summary>
    public static bool Sound_Flag {
        get {
            // Same default-on pattern as Music_Flag, under its own key.
            if (!PlayerPrefs.HasKey("Sound_Flag"))
                PlayerPrefs.SetInt("Sound_Flag", 1);
            return PlayerPrefs.GetInt("Sound_Flag") == 0 ? false : true;
        }
        set {
            if (value == true)
                PlayerPrefs.SetInt("Sound_Flag", 1);
            else
                PlayerPrefs.SetInt("Sound_Flag", 0);
        }
    }

    /// <summary>
    /// 音效滑桿控制開關
    /// </summary>
    public static float Sound_Silder_Volume {
        get {
            if (!PlayerPrefs.HasKey("Sound_Volume"))
                PlayerPrefs.SetFloat("Sound_Volume", 1f);
            return PlayerPrefs.GetFloat("Sound_Volume");
        }
        set {
            PlayerPrefs.SetFloat("Sound_Volume", value);
        }
    }

    /// <summary>
    /// 音效音量開關
    /// </summary>
    public static float Sound_Volume {
        get {
            // Effective sound level, 0 when sound is off; PlaySound multiplies by this.
            return Sound_Flag ? Sound_Silder_Volume : 0;
        }
    }

    static GoogleMobileAdBanner FAdMob_Banner = null;
    static GoogleMobileAdBanner AdMob_Banner {
        get {
            // The first access configures the ad controller (unit ids, keyword, audience and test
            // settings) and creates a smart-size banner anchored at the top center. Later accesses
            // reuse it.
            if (FAdMob_Banner == null) {
                AndroidAdMobController.Instance.Init(MY_BANNERS_AD_UNIT_ID);
                AndroidAdMobController.Instance.SetInterstisialsUnitID(MY_INTERSTISIALS_AD_UNIT_ID);
                AndroidAdMobController.Instance.AddKeyword("game");
                AndroidAdMobController.Instance.SetBirthday(1989, AndroidMonth.MARCH, 18);
                AndroidAdMobController.Instance.TagForChildDirectedTreatment(false);
                AndroidAdMobController.Instance.AddTestDevice("YOUR_TEST_DEVICE_ID");
                FAdMob_Banner = AndroidAdMobController.Instance.CreateAdBanner(TextAnchor.UpperCenter, GADBannerSize.SMART_BANNER);
            }
            return FAdMob_Banner;
        }
    }

    /// <summary>
    /// Time.time of the last shown interstitial. It starts at 90, so the first timed show waits
    /// until 150 s of play.
    /// </summary>
    private static float ShowBanner_Time = 90f;
    /// <summary>
    /// 顯示全版大廣告
    /// </summary>
    public static void ShowBanner(bool _immediately = false) {
        if (AD_Height == 0)
            return;
        
        if (!_immediately) {
            // A stored 0 is treated as not started yet: the current time is recorded and nothing
            // is shown.
            if (ShowBanner_Time == 0) {
                ShowBanner_Time = Time.time;
                return;
            }
            // At most one timed interstitial per 60 s: with 90 stored, a call at 120 returns, and
            // a call at 150 shows and stores 150. Immediate calls skip this gate and leave the
            // timestamp untouched.
            if (Time.time - ShowBanner_Time < 60 * 1)
                return;
            ShowBanner_Time = Time.time;
        }
        
        // In the editor the timer still advances, but no ad request is made.
        if (!Application.isEditor) {
            AndroidAdMobController.Instance.StartInterstitialAd();
        }
    }

    /// <summary>
    /// 顯示廣告方式在下方
    /// </summary>
    public static void AdMob_Banner_Show() {
        if (!Application.isEditor) {
            if (AD_Height == 0) {
                // With ads removed, a banner already on screen is hidden instead of shown. This
                // access creates the banner if it did not yet exist.
                if (AdMob_Banner.IsOnScreen)
                    AdMob_Banner.Hide();
                return;
            }
            AdMob_Banner.Show();
        }
    }

    /// <summary>
    /// 隱藏廣告在下方
    /// </summary>
    public static void AdMob_Banner_Hiden() {
        // Checks the field, not the property, so hiding never creates the banner as a side effect.
        if (FAdMob_Banner == null)
            return;

        if (!Application.isEditor) {
            AdMob_Banner.Hide();
        }
    }

    /// <summary>
    /// 取得該機型的ID
    /// </summary>
    /// <returns></returns>
    public static string Get_Device_ID() {

        if (Application.isEditor) {
            System.Net.NetworkInformation.NetworkInterfaceType _type = default(System.Net.NetworkInformation.NetworkInterfaceType);
            string sMacAddress = string.Empty;

            System.Net.NetworkInformation.NetworkInterface[] adapters = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces();
            foreach (System.Net.NetworkInformation.NetworkInterface adapter in adapters) {
                _type = adapter.NetworkInterfaceType;
                // In the editor, returns the MAC of the first Ethernet-type adapter as uppercase
                // hex without separators, or an empty string if there is none. Devices use Unity's
                // deviceUniqueIdentifier instead.
                if (_type == System.Net.NetworkInformation.NetworkInterfaceType.Ethernet ||
                    _type == System.Net.NetworkInformation.NetworkInterfaceType.GigabitEthernet ||
                    _type == System.Net.NetworkInformation.NetworkInterfaceType.FastEthernetFx ) {
                    sMacAddress = adapter.GetPhysicalAddress().ToString();
                    break;
                }
            }
            return sMacAddress;
        }
        return SystemInfo.deviceUniqueIdentifier;
    }

    /// <summary>
    /// 將int轉換成字串
    /// </summary>
    /// <param name="_rank"></param>
    /// <returns></returns>
    public static string Get_Rank_String(int _rank) {
        string _string = string.Empty;
        switch (_rank) {
            case 0: _string = "--"; break;
            case 1: _string = "1st"; break;
            case 2: _string = "2nd"; break;
            case 3: _string = "3rd"; break;
            default:
                // Numbers ending in 11, 12 or 13 take "th": 112 gives "112th", while 21 gives
                // "21st" and 102 gives "102nd".
                int _last = (_rank % 100 >= 11 && _rank % 100 <= 13) ? 0 : _rank % 10;
                _string = _rank.ToString() + (_last == 1 ? "st" : _last == 2 ? "nd" : _last == 3 ? "rd" : "th"); break;
        }
        return _string;
    }

    /// <summary>
    /// 將大於1000的數字轉換成K
    /// </summary>
    /// <param name="_value"></param>
    /// <returns></returns>
    public static string Print_KM_Number(int _value) {
        // Shows up to two decimals with trailing zeros dropped: 1000 gives "1K", 1500 gives "1.5K"
        // and 2345678 gives "2.35M". Negative values stay under the first test and print in full.
        if (_value < 1000)
            return string.Format("{0}", _value);
        else if (_value < 1000 * 1000)
            return string.Format("{0:#.##}K", _value / 1000f);

        return string.Format("{0:#.##}M", _value / (1000f * 1000f));
    }

    public static string Print_Chip(long _value) {
        // The sign is handled here so the shortening applies to the magnitude: -2500 gives
        // "-$2.5K".
        if (_value < 0)
            return "-$" + Print_KM_Number(-_value);
        return "$" + Print_KM_Number(_value);
    }

    public static string Print_KM_Number(long _value) {
        if (_value < 1000)
            return string.Format("{0}", _value);
        else if (_value < 1000L * 1000L)
            return string.Format("{0:#.##}K", _value / 1000f);
        else if (_value < 1000L * 1000L * 1000L)
            return string.Format("{0:#.##}M", _value / (1000f * 1000f));

        // From one billion upward the value is shown with a G suffix: 3500000000 gives "3.5G".
        return string.Format("{0:#.##}G", _value / (1000f * 1000f * 1000f));
    }

    public static object Decode_WWW_Data(string text) {
        object _data = null;

        try {
            // A parse failure, a null result or a missing "data" key all yield null, since every
            // exception is swallowed.
            JsonObject _json = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(text);
            _json.TryGetValue("data", out _data);
        }
        catch {
        }

        return _data;
    }

    /// <summary>
    /// 檢查座標是否可視
    /// </summary>
    /// <param name="tran"></param>
    /// <returns></returns>
    public static bool isVisible(Camera _cam, RectTransform _tran) {
        // Visible means the screen-space bounding box of the four projected corners overlaps the
        // screen at all, so a partly visible rect counts as visible.
        Rect _screen_rect = new Rect(0, 0, Screen.width, Screen.height);
        Vector3[] _corners = new Vector3[4];
        _tran.GetWorldCorners(_corners);

        //然後把座標專換成螢幕上的座標
        _corners[0] = RectTransformUtility.WorldToScreenPoint(_cam, _corners[0]);
        _corners[1] = RectTransformUtility.WorldToScreenPoint(_cam, _corners[1]);
        _corners[2] = RectTransformUtility.WorldToScreenPoint(_cam, _corners[2]);
        _corners[3] = RectTransformUtility.WorldToScreenPoint(_cam, _corners[3]);

        float _max_y = Mathf.Max(_corners[0].y, _corners[1].y, _corners[2].y, _corners[3].y);
        float _min_y = Mathf.Min(_corners[0].y, _corners[1].y, _corners[2].y, _corners[3].y);
        float _max_x = Mathf.Max(_corners[0].x, _corners[1].x, _corners[2].x, _corners[3].x);
        float _min_x = Mathf.Min(_corners[0].x, _corners[1].x, _corners[2].x, _corners[3].x);

        Rect _gameObject_rect = new Rect(_min_x, _min_y, _max_x - _min_x, _max_y - _min_y);

        return _screen_rect.Overlaps(_gameObject_rect);
    }

    public static Rect GetScreenRect(RectTransform rectTransform) {
        Vector3[] _corners = new Vector3[4];
        rectTransform.GetWorldCorners(_corners);

        float _xMin = float.PositiveInfinity, _xMax = float.NegativeInfinity, _yMin = float.PositiveInfinity, _yMax = float.NegativeInfinity;
        for (int i = 0; i < 4; i++) {
            // A null camera uses the world x and y directly as the screen point; the min/max
            // checks build the axis-aligned bounds.
            Vector3 _screen_pos = RectTransformUtility.WorldToScreenPoint(null, _corners[i]);
            if (_screen_pos.x < _xMin) _xMin = _screen_pos.x;
            if (_screen_pos.x > _xMax) _xMax = _screen_pos.x;
            if (_screen_pos.y < _yMin) _yMin = _screen_pos.y;
            if (_screen_pos.y > _yMax) _yMax = _screen_pos.y;
        }
        Rect _screen_rect = new Rect(_xMin, _yMin, _xMax - _xMin, _yMax - _yMin);
        return _screen_rect;
    }

    public static string ColorToHex(Color32 color) {
        // Alpha is dropped, and each channel becomes two uppercase hex digits, e.g. pure red gives
        // "FF0000".
        string hex = color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2");
        return hex;
    }

    public static Color HexToColor(string hex) {
        // Expects at least six hex digits with no '#' prefix. The first six are read as red, green
        // and blue, and alpha is set to 255; shorter or non-hex input throws.
        byte br = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
        byte bg = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
        byte bb = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
        return new Color32(br, bg, bb, 255);
    }

    /// <summary>
    //    將RectTransform設成全畫面大小, 不用給參數, 而其中 _rw = __rh = 0, 就是全畫面大小
    //    給定值 -> _rw ≥ +1 向外增大畫面, 而 _rw ≤ -1 則向內縮減畫面, _rh 同理
    /// </summary>
    /// <param name="_rt"></param>
    public static void Show_Form(RectTransform _rt, float _rw = 0, float _rh = 0) {
        _rt.anchoredPosition = Vector2.zero;
        // Reserved height taken off the top edge, on top of any _rh inset.
        float _广告高度 = 170;
        // Offsets scale against a 1080 by 1920 reference: _rw = 0.1 moves each side in by 108
        // units, and a negative value pushes it outward. _rh works the same vertically, e.g. _rh =
        // 0.05 insets the bottom by 96 and the top by 96 plus 170.
        _rt.offsetMax = new Vector2(-1080 * _rw, -1920 * _rh - _广告高度);
        _rt.offsetMin = new Vector2(1080 * _rw, 1920 * _rh);
        _rt.anchorMax = new Vector2(1, 1);
        _rt.anchorMin = new Vector2(0, 0);
    }

    /// <summary>
    /// 將某個色彩給予透明
    /// </summary>
    /// <param name="_color">欲修改色彩</param>
    /// <param name="_alpha">透明度 </param>
    /// <returns></returns>          
    public static Color SetColorAlhpa(Color _color, float _alpha) {
        return new Color(_color.r, _color.g, _color.b, _alpha);
    }

    public static string Print_Rank(int _rank) {
        string _final_print = string.Empty;
        // Ranks 1 to 9 use ordinals, 10 and above print as "#10", and 0 or negative ranks return
        // the fixed no-record label.
        if (_rank >= 1) {
            switch (_rank) {
                case 1: _final_print = "1st"; break;
                case 2: _final_print = "2nd"; break;
                case 3: _final_print = "3rd"; break;
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                    _final_print = string.Format("{0}th", _rank); break;
                default:
                    _final_print = string.Format("#{0}", _rank); break;
            }
        }
        else
            _final_print = "無紀錄";
        return _final_print;
    }

    /// <summary>
    /// 防止回傳結果為負角度
    /// </summary>
    /// <param name="angle"></param>
    /// <returns></returns>
    public static float ClampAngle(float angle) {
        if (angle < 0) {
            // Adds or subtracts whole turns until the angle lies in 0 to 360 inclusive: -30 gives
            // 330, 725 gives 5, and 360 stays 360.
            for (; angle < 0; angle += 360) ;
        }
        if (angle > 360) {
            for (; angle > 360; angle -= 360) ;
        }
        return angle;
    }

    /// <summary>
    /// 變更色彩強度
    /// </summary>
    /// <param name="_color"></param>
    /// <param name="_f"></param>
    /// <returns></returns>
    public static Color Get_Larp_Color(Color _color, float _f) {
        // The factor is clamped to 0..1, so this only darkens: (1, 0.4, 0) at 0.5 gives (0.5, 0.2,
        // 0), and alpha is kept.
        _f = Mathf.Clamp01(_f);
        return new Color(_color.r * _f, _color.g * _f, _color.b * _f, _color.a);
    }

    public static string Print_Win_Chip(long _win_chip) {
        // The sign is printed separately with thousands separators: 1234567 gives "+ $1,234,567"
        // and -500 gives "- $500". Zero needs its own case because the "#,#" pattern prints
        // nothing for it.
        if (_win_chip == 0)
            return "$ 0";
        else if (_win_chip > 0)
            return string.Format("+ ${0:#,#}", _win_chip);
        return string.Format("- ${0:#,#}", -_win_chip);
    }


}
