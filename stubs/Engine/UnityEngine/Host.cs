// The engine stand-in's own part: what Unity's player does around the scripts. It keeps the loaded
// scene's objects, runs their life cycle (Awake, Start, Update, OnDestroy, found by reflection),
// coroutines, animators and tweens each frame, and gives stubs/Player and the tests a small API:
// load a scene, step a frame, set keys and mouse, click/press/release an object, and read what
// was played, opened or asked for.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Engine
{
    public static class Host
    {
        static readonly List<GameObject> FRoots = new List<GameObject>();
        static readonly HashSet<GameObject> FKept = new HashSet<GameObject>();
        static readonly List<Coroutine> FCoroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> FMethods = new Dictionary<(Type, string), MethodInfo>();
        static string FPending_Scene;
        internal static int FBuilding;

        /// <summary>The scene loaded last.</summary>
        public static string Scene_Name { get; internal set; } = string.Empty;
        /// <summary>Set by Application.Quit.</summary>
        public static bool Quit { get; internal set; }
        /// <summary>What the game played, opened and asked for, in order: "sound NAME", "music NAME", "url ADDRESS", "ad ...".</summary>
        public static readonly List<string> Log = new List<string>();

        internal static void Record(string line) { Log.Add(line); }

        // ---------------------------------------------------------------- the tree
        internal static void Join(GameObject go) { if (FBuilding == 0 && !FRoots.Contains(go)) FRoots.Add(go); }

        internal static void Leave(GameObject go) { FRoots.Remove(go); }

        internal static void Keep(GameObject go) { FKept.Add(go); }

        /// <summary>Every object of the loaded scene and the kept ones, in tree order.</summary>
        public static IEnumerable<GameObject> Objects()
        {
            foreach (GameObject root in FRoots.ToArray())
                foreach (GameObject go in Tree(root)) yield return go;
        }

        static IEnumerable<GameObject> Tree(GameObject go)
        {
            yield return go;
            foreach (Transform c in go.transform.FChildren.ToArray())
                foreach (GameObject x in Tree(c.gameObject)) yield return x;
        }

        internal static List<Component> Components(Type type, bool active_only)
        {
            List<Component> list = new List<Component>();
            foreach (GameObject go in Objects())
            {
                if (active_only && !go.activeInHierarchy) continue;
                foreach (Component c in go.FComponents)
                    if (type.IsInstanceOfType(c) && !c.FDestroyed) list.Add(c);
            }
            return list;
        }

        // ---------------------------------------------------------------- life cycle
        static MethodInfo Method(Type type, string name)
        {
            if (FMethods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            FMethods[(type, name)] = m;
            return m;
        }

        /// <summary>Calls a method by name on a component, as Unity's messages and animation events do.</summary>
        internal static bool Send(Component c, string name)
        {
            MethodInfo m = Method(c.GetType(), name);
            if (m == null) return false;
            try { m.Invoke(c, null); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            return true;
        }

        internal static void Awake(Component c)
        {
            if (c is MonoBehaviour mb && !mb.FAwoken && !mb.FDestroyed)
            {
                mb.FAwoken = true;
                Send(mb, "Awake");
            }
            if (c is Animator a) a.Enter_First_State();
        }

        /// <summary>Wakes what is active under an object that has just become active.</summary>
        internal static void Wake(GameObject go)
        {
            if (FBuilding > 0 || !go.activeInHierarchy) return;
            foreach (GameObject x in Tree(go).ToArray())
            {
                if (!x.activeInHierarchy) continue;
                bool first = !x.FAwake;
                x.FAwake = true;
                foreach (Component c in x.FComponents.ToArray())
                    if (first || !(c is MonoBehaviour mb) || !mb.FAwoken) Awake(c);
                    else if (c is Animator a) a.Enter_First_State();
            }
        }

        static void Destroy(GameObject go)
        {
            foreach (GameObject x in Tree(go).ToArray())
                foreach (Component c in x.FComponents.ToArray())
                {
                    if (c is MonoBehaviour mb && mb.FAwoken && !mb.FDestroyed) Send(mb, "OnDestroy");
                    c.FDestroyed = true;
                }
            foreach (GameObject x in Tree(go).ToArray()) x.FDestroyed = true;
            FRoots.Remove(go);
            FKept.Remove(go);
        }

        // ---------------------------------------------------------------- Instantiate
        internal static UnityEngine.Object Instantiate(UnityEngine.Object original)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>();
            FBuilding++;
            GameObject copy;
            try
            {
                copy = Copy_Tree(source, null, map);
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component sc) ((Component)pair.Value).CopyFrom(sc, v => Map(v, map));
            }
            finally { FBuilding--; }
            copy.name = source.name + "(Clone)";
            Join(copy);
            Wake(copy);
            return (UnityEngine.Object)map[original];
        }

        static GameObject Copy_Tree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(source.name, source.transform is RectTransform, false);
            copy.FActive = source.FActive;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.FParent = parent;
            if (parent != null) parent.FChildren.Add(copy.transform);
            foreach (Component c in source.FComponents)
            {
                if (c is Transform) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.FGameObject = copy;
                copy.FComponents.Add(n);
                map[c] = n;
            }
            foreach (Transform child in source.transform.FChildren) Copy_Tree(child.gameObject, copy.transform, map);
            return copy;
        }

        static object Map(object value, Dictionary<object, object> map)
        {
            if (value is Array array && value is UnityEngine.Object[])
            {
                Array result = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) result.SetValue(Map(array.GetValue(i), map), i);
                return result;
            }
            if (value is Array values) return values.Clone();
            return value != null && map.TryGetValue(value, out object mapped) ? mapped : value;
        }

        // ---------------------------------------------------------------- coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { Owner = owner, Routine = routine };
            if (routine.MoveNext()) FCoroutines.Add(co);
            return co;
        }

        internal static void StopAllCoroutines(MonoBehaviour owner) { FCoroutines.RemoveAll(co => co.Owner == owner); }

        /// <summary>Resumes the coroutines that were waiting before this frame's Updates and are still running.</summary>
        static void Step_Coroutines(Coroutine[] waiting)
        {
            foreach (Coroutine co in waiting)
            {
                if (!FCoroutines.Contains(co)) continue;
                if (!co.Owner || !co.Owner.gameObject.activeInHierarchy) { FCoroutines.Remove(co); continue; }
                if (co.Routine.Current is WWW www && !www.isDone) continue;
                if (!co.Routine.MoveNext()) FCoroutines.Remove(co);
            }
        }

        // ---------------------------------------------------------------- scenes
        internal static void Request_Scene(string name) { FPending_Scene = name; }

        /// <summary>Unloads the scene's objects (not those kept by DontDestroyOnLoad) and loads the layout src/Scenes/NAME.</summary>
        public static void Load_Scene(string name)
        {
            FPending_Scene = null;
            foreach (GameObject root in FRoots.ToArray())
                if (!FKept.Contains(root)) Destroy(root);
            Scene_Name = name;
            List<GameObject> roots = Layout.Load(Layout.Scene_Path(name), true);
            foreach (GameObject root in roots) Wake(root);
        }

        /// <summary>Adds the objects of layout text (the format of src/Scenes) to the loaded scene, wakes them, and returns the first.</summary>
        public static GameObject Build(string layout)
        {
            List<GameObject> roots = Layout.Load(layout.Split('\n'), true);
            foreach (GameObject root in roots) Wake(root);
            return roots[0];
        }

        /// <summary>Destroys every object, kept ones too, and clears time, input and the log: a new start of the player, with the same random numbers each time.</summary>
        public static void Reset()
        {
            UnityEngine.Random.FRandom = new System.Random(1);
            foreach (GameObject root in FRoots.ToArray()) Destroy(root);
            FRoots.Clear();
            FKept.Clear();
            FCoroutines.Clear();
            FPending_Scene = null;
            Scene_Name = string.Empty;
            Quit = false;
            Log.Clear();
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Reload();
            Facebook.Unity.FB.Reset();
            GooglePlayConnection.Reset();
            DG.Tweening.DOTween.Reset();
        }

        // ---------------------------------------------------------------- frames
        /// <summary>One frame of the given length: Start, Update, coroutines, tweens, animators, then a pending scene load.</summary>
        public static void Step(float seconds)
        {
            Time.Advance(seconds);
            Coroutine[] waiting = FCoroutines.ToArray();
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in Objects())
                if (go.activeInHierarchy)
                    foreach (Component c in go.FComponents)
                        if (c is MonoBehaviour mb && mb.enabled && mb.FAwoken) list.Add(mb);
            foreach (MonoBehaviour mb in list)
                if (!mb.FStarted && Alive(mb)) { mb.FStarted = true; Send(mb, "Start"); }
            foreach (MonoBehaviour mb in list)
                if (mb.FStarted && Alive(mb)) Send(mb, "Update");
            Step_Coroutines(waiting);
            DG.Tweening.DOTween.Step(Time.deltaTime);
            foreach (Component c in Components(typeof(Animator), true)) ((Animator)c).Step(Time.deltaTime);
            Input.End_Frame();
            if (FPending_Scene != null) Load_Scene(FPending_Scene);
        }

        static bool Alive(MonoBehaviour mb) { return !mb.FDestroyed && mb.enabled && mb.gameObject.activeInHierarchy; }

        /// <summary>Steps frames of the given length until the given time has passed or the game quit.</summary>
        public static void Run(float seconds, float frame = 1f / 30f)
        {
            for (float t = 0; t < seconds - 1e-4f && !Quit; t += frame) Step(frame);
        }

        // ---------------------------------------------------------------- input
        /// <summary>Presses a key for the next frame.</summary>
        public static void Key(KeyCode key) { Input.Press(key); }

        public static void Mouse(bool down) { Input.FMouse = down; }

        /// <summary>An object by name, or by a path of names "A/B/C" where each name is a descendant of the one before; "NAME#N" is the Nth of that name in tree order.</summary>
        public static GameObject Find(string path)
        {
            IEnumerable<GameObject> scope = Objects();
            GameObject found = null;
            foreach (string part in path.Split('/'))
            {
                int hash = part.LastIndexOf('#');
                int n = hash > 0 && int.TryParse(part.Substring(hash + 1), out int k) && k > 0 ? k : 0;
                string name = n > 0 ? part.Substring(0, hash) : part;
                int skip = Math.Max(n - 1, 0);
                found = scope.Where(g => g.name == name && g.activeInHierarchy).Skip(skip).FirstOrDefault()
                    ?? scope.Where(g => g.name == name).Skip(skip).FirstOrDefault();
                if (found == null) throw new InvalidOperationException("no object " + path);
                scope = Tree(found).Skip(1);
            }
            return found;
        }

        /// <summary>A tap on a button: it reaches the button only while it is active, interactable and not covered.</summary>
        public static bool Click(string path) { return Click(Find(path)); }

        public static bool Click(GameObject go)
        {
            Button b = go.GetComponent<Button>();
            if (b == null || !b.gameObject.activeInHierarchy || !b.interactable || Covered(go)) return false;
            b.onClick.Invoke();
            return true;
        }

        /// <summary>Whether an active Image with a picture, drawn after the object (later in tree order, not its own child), lies over its centre, where a tap lands.</summary>
        static bool Covered(GameObject go)
        {
            if (!(go.transform is RectTransform rt)) return false;
            Rect r = rt.WorldRect;
            float x = r.x + r.width / 2, y = r.y + r.height / 2;
            List<GameObject> all = Objects().ToList();
            foreach (GameObject g in all.Skip(all.IndexOf(go) + Tree(go).Count()))
            {
                Image i = g.GetComponent<Image>();
                if (i == null || i.sprite == null || !i.enabled || !g.activeInHierarchy || !(g.transform is RectTransform gt)) continue;
                Rect c = gt.WorldRect;
                if (x >= c.xMin && x <= c.xMax && y >= c.yMin && y <= c.yMax) return true;
            }
            return false;
        }

        /// <summary>A finger drag on a list: moves its EnhancedScroller to the fraction of its length (0 the top, 1 the bottom).</summary>
        public static bool Scroll(string path, float fraction)
        {
            GameObject go = Find(path);
            EnhancedUI.EnhancedScroller.EnhancedScroller s = go.GetComponent<EnhancedUI.EnhancedScroller.EnhancedScroller>();
            if (s == null || !go.activeInHierarchy) return false;
            s.Drag_To(fraction);
            return true;
        }

        public static void Press(string path) { Trigger(path, EventTriggerType.PointerDown); }

        public static void Release(string path) { Trigger(path, EventTriggerType.PointerUp); }

        static void Trigger(string path, EventTriggerType type)
        {
            GameObject go = Find(path);
            EventTrigger t = go.GetComponent<EventTrigger>();
            if (t == null || !go.activeInHierarchy || Covered(go)) return;
            foreach (EventTrigger.Entry e in t.triggers.ToArray())
                if (e.eventID == type) e.callback.Invoke(new PointerEventData());
        }
    }
}
