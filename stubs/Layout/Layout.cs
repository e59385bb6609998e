// Stand-in for Unity's scene and prefab loading (not a Unity type): builds the game's object tree from its layout
// file (src/Layout.txt), sets the serialized values, serves the prefabs to Resources and wakes the scene as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Layout
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static Dictionary<string, Type> types;
        static List<GameObject> roots;

        static Layout() => Engine.Resetting += prefabs.Clear;

        public static string DefaultFile => Path.Combine(AppContext.BaseDirectory, "Layout.txt");

        // Lines: "Name [off] [layer=N] [tag=T] [pos=x,y,z] [rot=x,y,z] [scale=x,y,z] : Component ..." (children indented
        // below; "@Resources/path" names a prefab) and "Component.member = value" for the object above.
        public static List<GameObject> Load(string file = null)
        {
            roots = new List<GameObject>();
            prefabs.Clear();
            // Prefabs live here as scene objects under one hidden, inactive holder, so their
            // components are never woken. Unity instead keeps prefabs as assets outside any scene.
            var holder = new GameObject("Prefabs") { hideFlags = HideFlags.HideAndDontSave };
            holder.SetActive(false);
            var off = new List<GameObject>();
            var sets = new List<(GameObject go, string line)>();
            var stack = new List<(int indent, GameObject go)>();
            foreach (var raw in File.ReadAllLines(file ?? DefaultFile))
            {
                var line = raw.Trim();
                if (line.Length == 0 || line[0] == '#') continue;
                int indent = raw.Length - raw.TrimStart().Length;
                while (stack.Count > 0 && stack[stack.Count - 1].indent >= indent) stack.RemoveAt(stack.Count - 1);
                var parent = stack.Count > 0 ? stack[stack.Count - 1].go : null;
                if (line.Contains(" = ")) sets.Add((parent, line));
                else stack.Add((indent, Build(line, parent, holder, off)));
            }
            foreach (var (go, line) in sets)
            {
                int eq = line.IndexOf(" = "), dot = line.LastIndexOf('.', eq);
                var c = go.GetComponent(TypeOf(line.Substring(0, dot))) ?? throw new Exception("Layout: no " + line.Substring(0, dot) + " on " + go.name);
                Set(c, line.Substring(dot + 1, eq - dot - 1).Trim(), line.Substring(eq + 3).Trim());
            }
            foreach (var c in roots.Concat(prefabs.Values).SelectMany(g => g.GetComponentsInChildren<Component>(true))) Fill(c, 0);
            foreach (var go in off) go.SetActive(false);
            Resources.PrefabSource = (path, type) => prefabs.TryGetValue(path, out var g) ? g : null;
            Resources.FolderSource = (path, type) => prefabs.Where(p => p.Key.StartsWith(path.TrimEnd('/') + "/")).Select(p => (Object)p.Value).ToArray();
            foreach (var go in roots) if (!off.Contains(go)) go.SetActive(true);
            return roots;
        }

        // The object under the loaded scene's roots whose path ends with the given one, active ones first (for the host).
        public static GameObject Find(string path) => roots?.SelectMany(r => r.GetComponentsInChildren<Transform>(true))
            .Where(t => ("/" + PathOf(t)).EndsWith("/" + path)).OrderBy(t => !t.gameObject.activeInHierarchy).FirstOrDefault()?.gameObject;
        static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

        static GameObject Build(string line, GameObject parent, GameObject holder, List<GameObject> off)
        {
            var parts = line.Split(':');
            var quoted = parts[0][0] == '"' ? parts[0].Substring(1, parts[0].IndexOf('"', 1) - 1) : null;   // "A name with spaces"
            var head = (quoted == null ? parts[0] : "_" + parts[0].Substring(quoted.Length + 2)).Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var comps = parts.Length > 1 ? parts[1].Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(TypeOf).ToArray() : new Type[0];
            bool prefab = head[0][0] == '@';
            var go = new GameObject(prefab ? head[0].Substring(head[0].LastIndexOf('/') + 1).TrimStart('@') : quoted ?? head[0]);
            if (prefab) prefabs[head[0].Substring(1)] = go;
            if (parent == null && !prefab) { go.SetActive(false); roots.Add(go); }
            else go.transform.SetParent((prefab ? holder : parent).transform, false);
            if (comps.Contains(typeof(Canvas)) || parent != null && parent.transform is RectTransform) go.AddComponent<RectTransform>();
            foreach (var kv in head.Skip(1).Select(o => o.Split('=')))
            {
                var v = kv.Length > 1 ? kv[1].Replace(',', ' ') : null;
                if (kv[0] == "off") off.Add(go);
                else if (kv[0] == "layer") go.layer = int.TryParse(v, out var n) ? n : LayerMask.NameToLayer(v);
                else if (kv[0] == "tag") go.tag = kv[1];
                else if (kv[0] == "rot") go.transform.localEulerAngles = (Vector3)Parse(typeof(Vector3), v, go);
                else if (kv[0] == "scale") go.transform.localScale = (Vector3)Parse(typeof(Vector3), v.Contains(' ') ? v : v + " " + v + " " + v, go);
                else if (kv[0] == "pos" && go.transform is RectTransform r) r.localPosition = r.anchoredPosition = (Vector2)Parse(typeof(Vector2), v, go);
                else if (kv[0] == "pos") go.transform.localPosition = (Vector3)Parse(typeof(Vector3), v, go);
                else throw new Exception("Layout: bad option " + kv[0] + " on " + go.name);
            }
            foreach (var t in comps) go.AddComponent(t);
            return go;
        }

        static Type TypeOf(string name)
        {
            if (types == null)
            {
                try { Assembly.Load("Game"); } catch (IOException) { }
                types = new Dictionary<string, Type>();
                foreach (var t in AppDomain.CurrentDomain.GetAssemblies().SelectMany(Types)
                    .Where(t => typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters))
                {
                    types[t.FullName] = t;
                    if (!types.TryGetValue(t.Name, out var o) || o.Namespace != null && t.Namespace == null) types[t.Name] = t;
                }
            }
            return types.TryGetValue(name, out var r) ? r : throw new Exception("Layout: no component type " + name);
        }

        static Type[] Types(Assembly a)
        {
            try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); }
        }

        static void Set(Component c, string member, string value)
        {
            for (var t = c.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(member, Declared);
                if (f != null) { f.SetValue(c, Parse(f.FieldType, value, c.gameObject)); return; }
                var p = t.GetProperty(member, Declared);
                if (p?.SetMethod != null) { p.SetValue(c, Parse(p.PropertyType, value, c.gameObject)); return; }
            }
            throw new Exception("Layout: no member " + member + " on " + c.GetType().Name);
        }

        // Numbers, bools, strings, enums, vectors and colours ("x y z"), lists ("a, b"), references by path: "/Root/a/b"
        // from a scene root, "a/b" or "../a" from the object, "@path" a prefab; other assets by resource path.
        static object Parse(Type type, string s, GameObject at)
        {
            if (type == typeof(string)) return s.Trim('"');
            if (type.IsArray || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var et = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = s.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(x => Parse(et, x.Trim(), at)).ToArray();
                var list = (IList)Activator.CreateInstance(type, type.IsArray ? new object[] { items.Length } : new object[0]);
                for (int i = 0; i < items.Length; i++) if (type.IsArray) list[i] = items[i]; else list.Add(items[i]);
                return list;
            }
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var go = s[0] == '@' ? prefabs[s.Substring(1)] : Find(s, at) ?? throw new Exception("Layout: no object " + s + " from " + at.name);
                return type == typeof(GameObject) ? go : go.GetComponent(type) ?? throw new Exception("Layout: no " + type.Name + " on " + s);
            }
            if (type.IsEnum) return Enum.Parse(type, s);
            if (type.IsPrimitive) return Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
            if (type == typeof(Quaternion)) return Quaternion.Euler((Vector3)Parse(typeof(Vector3), s, at));
            if (typeof(Object).IsAssignableFrom(type)) return Resources.Load(s, type);   // an asset (Sprite, ...) by its resource path
            var nums = s.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(x => (object)float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
            return Activator.CreateInstance(type, nums);
        }

        static GameObject Find(string path, GameObject at)
        {
            var t = path[0] == '/' ? null : at.transform;
            foreach (var part in path.TrimStart('/').Split('/'))
                t = t == null ? roots.FirstOrDefault(r => r.name == part)?.transform : part == ".." ? t.parent : part == "." ? t : t.Find(part);
            return t?.gameObject;
        }

        // As Unity's deserialization leaves them: blank assets, "" strings, empty lists, built serializable classes.
        static void Fill(object o, int depth)
        {
            for (var t = o.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(Declared))
                {
                    var ft = f.FieldType;
                    // Nested serializable classes are filled only six levels deep here, while
                    // Unity's serializer goes down to a depth of ten.
                    if (f.GetValue(o) != null || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || !f.IsPublic && !f.IsDefined(typeof(SerializeField)) || depth > 5) continue;
                    object v = null;
                    // An unassigned asset field, such as a Sprite or Material, gets a new blank
                    // object in this stub, whereas in Unity an unassigned reference compares equal
                    // to null.
                    if (ft == typeof(string)) v = "";
                    else if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
                    else if (typeof(Object).IsAssignableFrom(ft) ? ft != typeof(Object) && ft != typeof(GameObject) && !typeof(Component).IsAssignableFrom(ft)
                        : ft.IsDefined(typeof(SerializableAttribute), false) && ft.IsClass && !typeof(Delegate).IsAssignableFrom(ft) && !(ft.Namespace ?? "").StartsWith("System"))
                        v = ft.IsAbstract || ft.GetConstructor(Declared, null, Type.EmptyTypes, null) == null ? null : Activator.CreateInstance(ft, true);
                    if (v == null) continue;
                    f.SetValue(o, v);
                    if (!(v is Object)) Fill(v, depth + 1);
                }
        }
    }
}
