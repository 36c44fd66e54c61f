// Stand-in for Unity's textures, sprites, audio, camera, Animator and Resources. Pixels are real
// (PNG/JPG through StbImageSharp and StbImageWriteSharp); sound is not played but recorded in
// Host.Log; missing art is a blank placeholder named after its path; an Animator plays the states
// and events its layout gives it.
using System;
using System.Collections.Generic;
using System.IO;
using Engine;

namespace UnityEngine
{
    public class Texture2D : Object
    {
        Color[] FPixels;
        public int width { get; private set; }
        public int height { get; private set; }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain) { Resize(width, height); }

        void Resize(int w, int h) { width = w; height = h; FPixels = new Color[w * h]; }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height) FPixels[y * width + x] = color;
        }

        Color At(int x, int y)
        {
            x = ((x % width) + width) % width;
            y = ((y % height) + height) % height;
            return FPixels[y * width + x];
        }

        /// <summary>Bilinear sample at normalized (u, v), v = 0 at the bottom row, wrapping as Unity's default Repeat mode.</summary>
        public Color GetPixelBilinear(float u, float v)
        {
            float x = u * width - 0.5f, y = v * height - 0.5f;
            int x0 = Mathf.FloorToInt(x), y0 = Mathf.FloorToInt(y);
            float fx = x - x0, fy = y - y0;
            Color bottom = Color.Lerp(At(x0, y0), At(x0 + 1, y0), fx);
            Color top = Color.Lerp(At(x0, y0 + 1), At(x0 + 1, y0 + 1), fx);
            return Color.Lerp(bottom, top, fy);
        }

        public void Apply() { }

        /// <summary>RGBA rows from the top, as image files store them.</summary>
        byte[] Rows()
        {
            byte[] data = new byte[width * height * 4];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    Color32 c = FPixels[(height - 1 - y) * width + x];
                    int i = (y * width + x) * 4;
                    data[i] = c.r; data[i + 1] = c.g; data[i + 2] = c.b; data[i + 3] = c.a;
                }
            return data;
        }

        public byte[] EncodeToPNG()
        {
            using MemoryStream ms = new MemoryStream();
            new StbImageWriteSharp.ImageWriter().WritePng(Rows(), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
            return ms.ToArray();
        }

        public byte[] EncodeToJPG()
        {
            using MemoryStream ms = new MemoryStream();
            new StbImageWriteSharp.ImageWriter().WriteJpg(Rows(), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms, 75);
            return ms.ToArray();
        }

        /// <summary>Replaces size and pixels with a PNG or JPG image; false when the bytes are no image.</summary>
        public bool LoadImage(byte[] data)
        {
            StbImageSharp.ImageResult img;
            try { img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            Resize(img.Width, img.Height);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    int i = (y * width + x) * 4;
                    FPixels[(height - 1 - y) * width + x] = new Color32(img.Data[i], img.Data[i + 1], img.Data[i + 2], img.Data[i + 3]);
                }
            return true;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        internal Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite { texture = texture, rect = rect, name = texture.name };
        }

        /// <summary>A blank white picture standing in for missing art.</summary>
        internal static Sprite Placeholder(string path)
        {
            Texture2D t = new Texture2D(4, 4, TextureFormat.ARGB32, false) { name = path };
            for (int i = 0; i < 16; i++) t.SetPixel(i % 4, i / 4, Color.white);
            return new Sprite { texture = t, rect = new Rect(0, 0, 4, 4), name = path };
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        bool FPaused;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
            FPaused = false;
            if (clip != null) Host.Record("play " + clip.name);
        }

        public void Stop() { isPlaying = false; FPaused = false; }
        public void Pause() { if (isPlaying) { isPlaying = false; FPaused = true; } }
        public void UnPause() { if (FPaused) { isPlaying = true; FPaused = false; } }

        /// <summary>Recorded as "sound NAME", with " at VOLUME" when below full volume.</summary>
        public void PlayOneShot(AudioClip c, float volumeScale) { Host.Record("sound " + c.name + (volumeScale < 1f ? " at " + volumeScale : string.Empty)); }
    }

    public class AudioListener : Behaviour { }

    public class Camera : Behaviour
    {
        /// <summary>The first active camera of the loaded scene.</summary>
        public static Camera main { get { return (Camera)Object.FindObjectOfType(typeof(Camera)); } }
    }

    public struct AnimatorStateInfo
    {
        public int shortNameHash;
    }

    /// <summary>
    /// States with their length, looping and events (method name and time), from the layout. The
    /// first state is entered when the object becomes active; SetTrigger(name) and SetBool(name,
    /// true) enter the state of that name, SetBool(name, false) goes back to the first state; a state
    /// that does not loop goes back to the first state at its end. Events call the named method on
    /// the object's components.
    /// </summary>
    public class Animator : Behaviour
    {
        internal class TState
        {
            public string Name;
            public float Length = 1f;
            public bool Loop;
            public Sprite Sprite;
            public List<(float Time, string Method)> Events = new List<(float, string)>();
        }

        internal List<TState> FStates = new List<TState>();
        TState FCurrent;
        float FTime;
        int FFired;
        bool FStopped;
        public float speed = 1f;

        public bool isInitialized { get { return FCurrent != null; } }

        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (char c in name) h = (h ^ c) * 16777619;
            return (int)h;
        }

        internal void Enter_First_State() { Enter(FStates.Count > 0 ? FStates[0] : null); }

        void Enter(TState s)
        {
            FCurrent = s; FTime = 0; FFired = 0; FStopped = false;
            UnityEngine.UI.Image image = GetComponent<UnityEngine.UI.Image>();
            if (image != null && FStates.Exists(x => x.Sprite != null)) image.sprite = s.Sprite;
        }

        TState State(string name) { return FStates.Find(s => s.Name == name); }

        public void Rebind() { Enter_First_State(); }

        public void SetTrigger(string name) { TState s = State(name); if (s != null) Enter(s); }

        public void ResetTrigger(int hash) { }

        public void SetBool(string name, bool value)
        {
            if (!value) { if (FCurrent != null && FCurrent.Name == name) Enter_First_State(); return; }
            TState s = State(name);
            if (s != null && s != FCurrent) Enter(s);
        }

        public void Stop() { FStopped = true; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { shortNameHash = FCurrent == null ? 0 : StringToHash(FCurrent.Name) };
        }

        internal void Step(float dt)
        {
            if (FCurrent == null || FStopped || !enabled) return;
            TState s = FCurrent;
            FTime += dt * speed;
            while (FCurrent == s && FFired < s.Events.Count && s.Events[FFired].Time <= FTime)
            {
                string method = s.Events[FFired++].Method;
                foreach (Component c in gameObject.FComponents.ToArray())
                    if (c is MonoBehaviour) Host.Send(c, method);
            }
            if (FCurrent != s || FTime < s.Length) return;
            if (s.Loop) { FTime -= s.Length; FFired = 0; }
            else Enter_First_State();
        }

        internal override void CopyFrom(Component source, Func<object, object> map)
        {
            base.CopyFrom(source, map);
            FStates = ((Animator)source).FStates;
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> FArt = new Dictionary<string, Object>();

        /// <summary>A prefab from its layout under src/Resources (the path is case-insensitive), or blank art named after the path.</summary>
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(Sprite) || typeof(T) == typeof(AudioClip))
            {
                string key = typeof(T).Name + ":" + path.ToLowerInvariant();
                if (!FArt.TryGetValue(key, out Object art))
                    FArt[key] = art = typeof(T) == typeof(Sprite) ? Sprite.Placeholder(path) : new AudioClip { name = path };
                return (T)art;
            }
            GameObject prefab = Layout.Prefab(path);
            if (prefab == null) return null;
            if (typeof(T) == typeof(GameObject)) return prefab as T;
            return prefab.GetComponent<T>();
        }
    }
}
