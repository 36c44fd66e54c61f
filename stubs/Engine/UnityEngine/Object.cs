// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour and
// the attributes the scripts carry. The life cycle itself is run by Engine.Host (Host.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using Engine;

namespace UnityEngine
{
    /// <summary>
    /// Mimics Unity's object model on top of Engine.Host. An Object reads as null once FDestroyed
    /// is set, and a new GameObject is passed to Host.Join when Host.FBuilding is zero. Components
    /// are woken, found and copied through the host.
    /// </summary>
    public class Object
    {
        internal bool FDestroyed;
        string FName = string.Empty;

        public virtual string name { get { return FName; } set { FName = value; } }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.FDestroyed; }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object o) { return o is Object ob ? this == ob : IsNull(this) && o == null; }

        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        public override string ToString() { return name; }

        public static T Instantiate<T>(T original) where T : Object { return (T)Host.Instantiate(original); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component).gameObject;
            Host.Keep(go.transform.root.gameObject);
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            List<Component> found = Host.Components(type, true);
            Array result = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
            return (Object[])result;
        }

        public static Object FindObjectOfType(Type type)
        {
            List<Component> found = Host.Components(type, true);
            return found.Count > 0 ? found[0] : null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> FComponents = new List<Component>();
        internal bool FActive = true;
        internal bool FAwake;
        public Transform transform { get; private set; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false, true) { }

        internal GameObject(string name, bool rect, bool join)
        {
            this.name = name;
            transform = rect ? new RectTransform() : new Transform();
            transform.FGameObject = this;
            FComponents.Add(transform);
            if (join && Host.FBuilding == 0) { Host.Join(this); FAwake = true; }
        }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return FActive; } }
        public bool activeInHierarchy { get { return FActive && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        /// <summary>
        /// Turning an object off only clears its flag and no OnDisable is called, unlike Unity;
        /// turning it on passes it to Host.Wake only when its parents are active too.
        /// </summary>
        public void SetActive(bool value)
        {
            if (FActive == value) return;
            FActive = value;
            if (value && activeInHierarchy) Host.Wake(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        internal Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.FGameObject = this;
            FComponents.Add(c);
            if (activeInHierarchy && FAwake) Host.Awake(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in FComponents)
                if (c is T t && !c.FDestroyed) return t;
            return default(T);
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in Host.Objects())
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject FGameObject;

        public GameObject gameObject { get { return FGameObject; } }
        public Transform transform { get { return FGameObject.transform; } }
        public override string name { get { return FGameObject.name; } set { FGameObject.name = value; } }

        public T GetComponent<T>() { return FGameObject.GetComponent<T>(); }

        /// <summary>Components on this object and its descendants, leaving out inactive objects.</summary>
        public T[] GetComponentsInChildren<T>()
        {
            List<T> result = new List<T>();
            if (FGameObject.activeInHierarchy) Collect(transform, result);
            return result.ToArray();
        }

        static void Collect<T>(Transform t, List<T> result)
        {
            if (!t.gameObject.activeSelf) return;
            foreach (Component c in t.gameObject.FComponents)
                if (c is T x && !c.FDestroyed) result.Add(x);
            foreach (Transform child in t.FChildren) Collect(child, result);
        }

        /// <summary>Copies what Unity would serialize: fields of value types, strings, Unity objects and their arrays.</summary>
        internal virtual void CopyFrom(Component source, Func<object, object> map)
        {
            bool engine = GetType().Assembly == typeof(Component).Assembly;
            for (Type t = GetType(); t != typeof(Component) && t != null; t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour)) continue;
                var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly;
                if (engine || t.Assembly == typeof(Component).Assembly) flags |= System.Reflection.BindingFlags.NonPublic;
                foreach (var f in t.GetFields(flags))
                {
                    Type ft = f.FieldType;
                    bool plain = ft.IsValueType || ft == typeof(string) || typeof(Object).IsAssignableFrom(ft)
                        || (ft.IsArray && (ft.GetElementType().IsValueType || typeof(Object).IsAssignableFrom(ft.GetElementType())));
                    if (plain && !f.IsInitOnly) f.SetValue(this, map(f.GetValue(source)));
                }
            }
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field here: changing it calls no OnEnable or OnDisable, unlike Unity's enabled
        /// property.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool FAwoken, FStarted;

        public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }

        public void StopAllCoroutines() { Host.StopAllCoroutines(this); }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour Owner;
        internal IEnumerator Routine;
    }

    public sealed class WaitForEndOfFrame { }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is ignored, so adding a component adds nothing it requires, unlike Unity, which
        /// adds the required component.
        /// </summary>
        public RequireComponent(Type type) { }
    }
}
