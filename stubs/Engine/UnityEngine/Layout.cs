// The engine stand-in's loader of plain object layouts, which take the place of Unity's scene and
// prefab files (src/Scenes/NAME.layout, src/Resources/PATH.layout). One object a line, children
// indented under their parent:
//
//   NAME [(inactive)]: COMPONENT COMPONENT(field=VALUE; field=VALUE) ...
//
// A COMPONENT is a type name. A VALUE is a number, a word or "text", (x, y), #RRGGBB, sprite:PATH
// or clip:PATH (blank art), prefab:PATH (a Resources layout), @NAME (an object of this layout, or
// its component of the field's type), or [VALUE, ...].
// An Animator lists its states instead of fields, the first being entered when it starts:
//   Animator(STATE=LENGTH [loop] [sprite:PATH] [METHOD@TIME ...]; ...)
// A state's sprite is the picture the object's Image shows while the state plays.
// Lines starting with # are comments.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Engine
{
    internal static class Layout
    {
        static readonly Dictionary<string, GameObject> FPrefabs = new Dictionary<string, GameObject>();
        static Dictionary<string, Type> FTypes;

        static string Root { get { return AppContext.BaseDirectory; } }

        internal static string Scene_Path(string name) { return Path.Combine(Root, "Scenes", name + ".layout"); }

        /// <summary>The template object of a Resources layout, found case-insensitively; null when there is none.</summary>
        internal static GameObject Prefab(string path)
        {
            string key = path.ToLowerInvariant();
            if (FPrefabs.TryGetValue(key, out GameObject go)) return go;
            string dir = Path.Combine(Root, "Resources");
            string file = Directory.Exists(dir) ? Directory.EnumerateFiles(dir, "*.layout", SearchOption.AllDirectories)
                .FirstOrDefault(f => Path.GetRelativePath(dir, f).Replace('\\', '/').ToLowerInvariant() == key + ".layout") : null;
            go = file == null ? null : Load(file, false)[0];
            FPrefabs[key] = go;
            return go;
        }

        static Type Find_Type(string name)
        {
            if (FTypes == null)
            {
                FTypes = new Dictionary<string, Type>();
                Assembly.Load("Assembly-CSharp");
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                    foreach (Type t in types)
                        if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract) FTypes[t.Name] = t;
                }
            }
            if (!FTypes.TryGetValue(name, out Type type)) throw new InvalidDataException("layout: no component type " + name);
            return type;
        }

        class TPending { public Component Target; public MemberInfo Member; public string Value; }

        /// <summary>Builds the objects of a layout file; a scene's roots join the loaded scene (the caller wakes them).</summary>
        internal static List<GameObject> Load(string file, bool scene) { return Load(File.ReadAllLines(file), scene); }

        internal static List<GameObject> Load(IEnumerable<string> lines, bool scene)
        {
            List<GameObject> roots = new List<GameObject>();
            List<(int Indent, GameObject Go)> stack = new List<(int, GameObject)>();
            List<GameObject> all = new List<GameObject>();
            List<TPending> pending = new List<TPending>();
            Host.FBuilding++;
            try
            {
                foreach (string raw in lines)
                {
                    string line = raw.TrimEnd();
                    if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
                    int indent = line.Length - line.TrimStart().Length;
                    int colon = line.IndexOf(':');
                    string head = line.Substring(0, colon).Trim();
                    bool inactive = head.EndsWith("(inactive)");
                    string name = inactive ? head.Substring(0, head.Length - "(inactive)".Length).Trim() : head;
                    List<string> specs = Split(line.Substring(colon + 1), ' ', '(', ')');
                    GameObject go = new GameObject(name, specs.Any(s => s == "RectTransform" || s.StartsWith("RectTransform(")), false);
                    go.FActive = !inactive;
                    while (stack.Count > 0 && stack[stack.Count - 1].Indent >= indent) stack.RemoveAt(stack.Count - 1);
                    if (stack.Count == 0) roots.Add(go);
                    else
                    {
                        go.transform.FParent = stack[stack.Count - 1].Go.transform;
                        go.transform.FParent.FChildren.Add(go.transform);
                    }
                    stack.Add((indent, go));
                    all.Add(go);
                    foreach (string spec in specs)
                    {
                        int p = spec.IndexOf('(');
                        string type_name = p < 0 ? spec : spec.Substring(0, p);
                        Type type = Find_Type(type_name);
                        Component c = type == typeof(RectTransform) || type == typeof(Transform) ? go.transform : go.AddComponent(type);
                        if (p < 0) continue;
                        string body = spec.Substring(p + 1, spec.Length - p - 2);
                        if (c is Animator a) { a.FStates = States(body); continue; }
                        foreach (string field in Split(body, ';', '(', ')'))
                        {
                            int eq = field.IndexOf('=');
                            string member = field.Substring(0, eq).Trim();
                            // Unlike Unity's serializer, which fills only public or
                            // [SerializeField] fields, any instance field is set here, private
                            // ones included, and when no field has the name, a public property is
                            // set through its setter.
                            MemberInfo m = (MemberInfo)type.GetField(member, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                                ?? type.GetProperty(member) ?? throw new InvalidDataException("layout: " + type_name + " has no " + member);
                            pending.Add(new TPending { Target = c, Member = m, Value = field.Substring(eq + 1).Trim() });
                        }
                    }
                }
                foreach (TPending p in pending)
                {
                    Type t = p.Member is FieldInfo f ? f.FieldType : ((PropertyInfo)p.Member).PropertyType;
                    object v = Value(p.Value, t, all);
                    if (p.Member is FieldInfo fi) fi.SetValue(p.Target, v); else ((PropertyInfo)p.Member).SetValue(p.Target, v);
                }
            }
            finally { Host.FBuilding--; }
            if (scene) foreach (GameObject r in roots) { Host.Join(r); }
            return roots;
        }

        static List<Animator.TState> States(string body)
        {
            List<Animator.TState> states = new List<Animator.TState>();
            foreach (string part in Split(body, ';', '(', ')'))
            {
                int eq = part.IndexOf('=');
                Animator.TState s = new Animator.TState { Name = part.Substring(0, eq).Trim() };
                foreach (string word in part.Substring(eq + 1).Split(' ', StringSplitOptions.RemoveEmptyEntries))
                {
                    if (word == "loop") s.Loop = true;
                    else if (word.StartsWith("sprite:")) s.Sprite = Resources.Load<Sprite>(word.Substring(7));
                    else if (word.Contains('@'))
                    {
                        string[] ev = word.Split('@');
                        s.Events.Add((float.Parse(ev[1], CultureInfo.InvariantCulture), ev[0]));
                    }
                    else s.Length = float.Parse(word, CultureInfo.InvariantCulture);
                }
                s.Events.Sort((a, b) => a.Time.CompareTo(b.Time));
                states.Add(s);
            }
            return states;
        }

        /// <summary>Splits on a separator that is outside brackets, parentheses and quotes.</summary>
        static List<string> Split(string s, char sep, char open, char close)
        {
            List<string> parts = new List<string>();
            int depth = 0, start = 0;
            bool quoted = false;
            for (int i = 0; i <= s.Length; i++)
            {
                char c = i < s.Length ? s[i] : sep;
                if (c == '"') quoted = !quoted;
                else if (!quoted && (c == open || c == '[')) depth++;
                else if (!quoted && (c == close || c == ']')) depth--;
                else if (!quoted && depth == 0 && c == sep)
                {
                    string part = s.Substring(start, i - start).Trim();
                    if (part.Length > 0) parts.Add(part);
                    start = i + 1;
                }
            }
            return parts;
        }

        static float F(string s) { return float.Parse(s.Trim(), CultureInfo.InvariantCulture); }

        static object Value(string s, Type t, List<GameObject> all)
        {
            if (t.IsArray)
            {
                List<string> items = Split(s.Trim().TrimStart('[').TrimEnd(']'), ',', '(', ')');
                Array a = Array.CreateInstance(t.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++) a.SetValue(Value(items[i], t.GetElementType(), all), i);
                return a;
            }
            if (s.StartsWith("sprite:")) return Resources.Load<Sprite>(s.Substring(7));
            if (s.StartsWith("clip:")) return Resources.Load<AudioClip>(s.Substring(5));
            if (s.StartsWith("prefab:") || s.StartsWith("@"))
            {
                // Unity's scene references point at one particular object, but @NAME takes the
                // first object in this layout with that name, so among duplicate names the one
                // highest in the file wins.
                GameObject go = s.StartsWith("@") ? all.First(g => g.name == s.Substring(1)) : Prefab(s.Substring(7));
                if (t == typeof(GameObject)) return go;
                return t == typeof(Transform) || t == typeof(RectTransform) ? go.transform : go.FComponents.First(c => t.IsInstanceOfType(c));
            }
            if (t == typeof(string)) return s.Trim('"');
            if (t == typeof(float)) return F(s);
            if (t == typeof(Color))
            {
                string h = s.TrimStart('#');
                Func<int, float> b = i => int.Parse(h.Substring(i, 2), NumberStyles.HexNumber) / 255f;
                return new Color(b(0), b(2), b(4));
            }
            // Only arrays, sprite:, clip:, prefab: and @ references, strings, floats, colours and
            // Vector2 are read. An int, bool, enum or Vector3 field reaches the throw below,
            // whereas a Unity scene can set all of these.
            string[] n = s.Trim('(', ')').Split(',');
            if (t == typeof(Vector2)) return new Vector2(F(n[0]), F(n[1]));
            throw new InvalidDataException("layout: no value of type " + t.Name + " from " + s);
        }
    }
}
