using UnityEngine;

/// <summary>
/// Plays one music clip at a time through an AudioSource on an object kept across scenes. A new clip
/// fades the old one out over fadeOut seconds, then fades in over fadeIn seconds.
/// </summary>
public static class MusicManager
{
    static TMusic_Fader FFader;

    static TMusic_Fader Fader
    {
        get
        {
            if (FFader == null)
            {
                GameObject _go = new GameObject("MusicManager");
                Object.DontDestroyOnLoad(_go);
                _go.AddComponent<AudioSource>();
                FFader = _go.AddComponent<TMusic_Fader>();
            }
            return FFader;
        }
    }

    /// <summary>
    /// The name is a Resources path, e.g. "bgm/title".
    /// </summary>
    public static void play(string name, float fadeOut, float fadeIn)
    {
        play(Resources.Load<AudioClip>(name), fadeOut, fadeIn);
    }

    public static void play(AudioClip clip, float fadeOut, float fadeIn)
    {
        Fader.Play(clip, fadeOut, fadeIn);
    }

    public static void setVolume(float volume)
    {
        setVolume(volume, 0f);
    }

    /// <summary>
    /// Moves the volume to the new value over time seconds.
    /// </summary>
    public static void setVolume(float volume, float time)
    {
        Fader.Fade_To(volume, time);
    }

    public static void setLoop(bool loop)
    {
        Fader.Source.loop = loop;
    }

    public static bool isPlaying()
    {
        return FFader != null && FFader.Source.isPlaying;
    }

    /// <summary>
    /// Fades out over time seconds, then stops.
    /// </summary>
    public static void stop(float time)
    {
        Fader.Play(null, time, 0f);
    }

    /// <summary>
    /// Holds the music and its fades until unpause; a clip asked for meanwhile starts then.
    /// </summary>
    public static void pause()
    {
        Fader.Pause();
    }

    public static void unpause()
    {
        Fader.UnPause();
    }

    /// <summary>
    /// Runs the fades each frame.
    /// </summary>
    public class TMusic_Fader : MonoBehaviour
    {
        public AudioSource Source;
        float FVolume = 1f;
        float FFade_From, FFade_Time, FFade_Left;
        AudioClip FNext_Clip;
        bool FSwitching;
        bool FPaused, FPlay_On_UnPause;
        float FIn_Time;

        void Awake()
        {
            Source = GetComponent<AudioSource>();
        }

        public void Play(AudioClip clip, float fadeOut, float fadeIn)
        {
            FNext_Clip = clip;
            FIn_Time = fadeIn;
            FSwitching = true;
            if (Source.isPlaying && fadeOut > 0f)
                Start_Fade(Source.volume, fadeOut);
            else
                Switch();
        }

        public void Fade_To(float volume, float time)
        {
            FVolume = volume;
            if (FSwitching) return;
            if (time > 0f)
                Start_Fade(Source.volume, time);
            else
            {
                FFade_Left = 0f;
                Source.volume = volume;
            }
        }

        public void Pause()
        {
            FPaused = true;
            Source.Pause();
        }

        public void UnPause()
        {
            FPaused = false;
            if (FPlay_On_UnPause)
                Source.Play();
            else
                Source.UnPause();
            FPlay_On_UnPause = false;
        }

        void Start_Fade(float from, float time)
        {
            FFade_From = from;
            FFade_Time = FFade_Left = time;
        }

        void Switch()
        {
            FSwitching = false;
            FPlay_On_UnPause = false;
            Source.Stop();
            Source.clip = FNext_Clip;
            if (FNext_Clip == null) return;
            if (FIn_Time > 0f)
            {
                Source.volume = 0f;
                Start_Fade(0f, FIn_Time);
            }
            else
                Source.volume = FVolume;
            if (FPaused)
                FPlay_On_UnPause = true;
            else
                Source.Play();
        }

        void Update()
        {
            if (FFade_Left <= 0f || FPaused) return;
            FFade_Left -= Time.deltaTime;
            if (FFade_Left < 0f) FFade_Left = 0f;
            float _to = FSwitching ? 0f : FVolume;
            Source.volume = Mathf.Lerp(_to, FFade_From, FFade_Left / FFade_Time);
            if (FFade_Left == 0f && FSwitching) Switch();
        }
    }
}
