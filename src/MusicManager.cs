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

    public static void pause()
    {
        Fader.Source.Pause();
    }

    public static void unpause()
    {
        Fader.Source.UnPause();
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

        void Start_Fade(float from, float time)
        {
            FFade_From = from;
            FFade_Time = FFade_Left = time;
        }

        void Switch()
        {
            FSwitching = false;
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
            Source.Play();
        }

        void Update()
        {
            if (FFade_Left <= 0f) return;
            FFade_Left -= Time.deltaTime;
            if (FFade_Left < 0f) FFade_Left = 0f;
            float _to = FSwitching ? 0f : FVolume;
            Source.volume = Mathf.Lerp(_to, FFade_From, FFade_Left / FFade_Time);
            if (FFade_Left == 0f && FSwitching) Switch();
        }
    }
}
