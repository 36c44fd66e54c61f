/*
 * Displays a profile picture in a UI Image, loading it from a URL through a disk cache or falling
 * back to a default or supplied sprite. Show and Empty only record the target and raise a flag.
 * Update consumes the flag on the next frame, cancels any running download, and either starts
 * DownloadImage or swaps in the fallback. Sprite changes restart a short fade from black to white.
 * Failed URLs go into a list shared by all instances, so later image downloads of them are
 * skipped.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

public class TProFile_Image : MonoBehaviour
{

    /// <summary>
    /// Re-encodes the current sprite's texture as JPEG on every read.
    /// </summary>
    public byte[] Image_Bytes {
        get {
            return Self_Image.sprite.texture.EncodeToJPG();
        }
    }

    Image Self_Image;

    Sprite FProFile_Sprite;

    bool FUpdate_Flag;
    float FFader_Time =0;
    /// <summary>
    /// Compared in Show so that an unchanged URL is not reloaded while the object is active.
    /// </summary>
    string FImage_Url ="Default";
    Sprite FEmpty_Sprite = null;

    /// <summary>
    /// Static, so every instance shares it; created on first need.
    /// </summary>
    static List<string> Error_Url_List =null;

	// Use this for initialization
	void Awake () {
        Self_Image = GetComponent<Image>();
        // Keeps the sprite assigned in the editor as the default fallback.
        FProFile_Sprite = Self_Image.sprite;

    }

	void Start () {
        
	}

    void Update() {

        if (FUpdate_Flag) {
            FUpdate_Flag = false;
            // Stops a download still in flight, so an older image cannot overwrite the new one.
            StopAllCoroutines();
            if (THelper.IsUrl(FImage_Url)) {
                StartCoroutine(DownloadImage(FImage_Url));
            } else {
                if (FEmpty_Sprite != null) {
                    Self_Image.sprite = FEmpty_Sprite;
                }  else {
                    Self_Image.sprite = FProFile_Sprite;
                }
            FFader_Time=0.125f;
            }
        }

        if (FFader_Time >0) {
            FFader_Time -=Time.deltaTime;
            if (FFader_Time < 0)
                FFader_Time=0;
            // The fade lasts 0.125 s; with 0.0625 s left, the colour is halfway between white and
            // black.
            Self_Image.color = Color.Lerp(Color.white, Color.black, FFader_Time / 0.125f);
        }
	}

    // 画像をリサイズする
    Texture2D ScaleTexture(Texture2D source, int targetWidth, int targetHeight)
    {
        // Samples the source bilinearly at each target pixel's normalized position, so a
        // 200-pixel-wide source scaled to 100 reads every second source column.
        Texture2D result = new Texture2D(targetWidth, targetHeight, TextureFormat.ARGB32, false);
        for (int i = 0; i < result.height; ++i)
        {
            for (int j = 0; j < result.width; ++j)
            {
                Color newColor = source.GetPixelBilinear((float)j / (float)result.width, (float)i / (float)result.height);
                result.SetPixel(j, i, newColor);
            }
        }
        result.Apply();
        return result;
    }

    IEnumerator DownloadImage(string _url) {
        bool error = false;

        // Graph URLs are resolved first, and the URL must already have a query string. With
        // redirect=false the reply is JSON whose data.url holds the real image address.
        if (_url.IndexOf("https://graph.facebook.com") == 0) {
            _url+="&redirect=false";
            WWW _www = new WWW(_url);
            yield return _www;
            if (_www.error == null) {
                try {
                    Debug.Log(_www.text);
                    SimpleJson.JsonObject _obj = SimpleJson.SimpleJson.DeserializeObject<SimpleJson.JsonObject>(_www.text);
                    SimpleJson.JsonObject _data =  _obj["data"] as SimpleJson.JsonObject;
                    _url = _data["url"] as string;
                }  catch  {
                    error =true;
                    Self_Image.sprite = FProFile_Sprite;
                    FFader_Time =0.125f;
                }
            } else {
                if (Error_Url_List ==null)
                    Error_Url_List = new List<string>();
                if (!Error_Url_List.Contains(_url))
                    Error_Url_List.Add(_url);
                Self_Image.sprite = FProFile_Sprite;
            }

        }

        // The cache file is keyed by the hash of the resolved URL, so a cache hit skips both the
        // error list and the network.
        if (!error) {
            string _filename = Application.temporaryCachePath +"/user/"+THelper.MD5Hash(_url);
            string _path = Path.GetDirectoryName(_filename);
            if(!Directory.Exists( _path ) ) {
                Directory.CreateDirectory(_path);
            }

            Texture2D _tex=null;
            if (File.Exists(_filename)) {
                byte[] fileData = File.ReadAllBytes(_filename);
                _tex = new Texture2D(2, 2, TextureFormat.ARGB32, false);
                _tex.LoadImage(fileData);
                Self_Image.sprite = Sprite.Create(_tex, new Rect(0f, 0f, _tex.width, _tex.height), new Vector2(0.5f, 0.5f));
                FFader_Time =0.125f;
            }else {
                if (Error_Url_List ==null)
                    Error_Url_List = new List<string>();

                if (Error_Url_List.Contains(_url)) {
                    Self_Image.sprite = FProFile_Sprite;
                } else {
                    WWW _www = new WWW(_url);
                    yield return _www;
                    if (_www.error == null) {
                        // Shrinks the image to 100 by 100 before saving it as PNG, so cached files
                        // and sprites stay small.
                        _tex = ScaleTexture(_www.texture,100,100);							
                        File.WriteAllBytes(_filename, _tex.EncodeToPNG());
                        Self_Image.sprite = Sprite.Create(_tex, new Rect(0f, 0f, _tex.width, _tex.height), new Vector2(0.5f, 0.5f));
                    } else {
                        if (!Error_Url_List.Contains(_url))
                            Error_Url_List.Add(_url);
                        Self_Image.sprite = FProFile_Sprite;
                    }
                        
                }
                FFader_Time =0.125f;
            }
            
        }

    }

    public void Show(TUser _user) {
        Show(_user.Image_Url);
    }

    public void Show(string _image_url) {
        // Re-shows a hidden image even when the URL is the same; otherwise an identical URL is
        // ignored.
        if (FImage_Url != _image_url || gameObject.activeSelf==false) {
            FImage_Url = _image_url;
            FUpdate_Flag = true;
            Self_Image.color = Color.black;
            gameObject.SetActive(true);
        }
    }

    public void Empty()
    {
        // Clears any supplied fallback, so Update shows the editor default sprite.
        FUpdate_Flag = true;
        FEmpty_Sprite = null;
        FImage_Url = string.Empty;
        Self_Image.color = Color.black;
        gameObject.SetActive(true);
    }

    /// <summary>
    /// The empty URL makes Update show the given sprite instead of downloading.
    /// </summary>
    public void Show(Sprite _empty_sprite) {
        FUpdate_Flag = true;
        FEmpty_Sprite = _empty_sprite;
       FImage_Url =string.Empty;
       Self_Image.color = Color.black;
       gameObject.SetActive(true);
    }

    public void Hiden() {
        gameObject.SetActive(false);
    }
        
}
