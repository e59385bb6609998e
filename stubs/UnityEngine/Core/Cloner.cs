// Stand-in for UnityEngine.Object.Instantiate's copy: a GameObject tree, its components and serialized fields, inner references remapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    static class Cloner
    {
        static readonly HashSet<Type> engineBases = new HashSet<Type> { typeof(object), typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };

        internal static Object Clone(Object original)
        {
            if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original as GameObject ?? (original as Component)?.gameObject;
            var map = new Dictionary<Object, Object>();
            if (src == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var root = Build(src, null, map);
            foreach (var pair in new List<KeyValuePair<Object, Object>>(map))
                if (pair.Key is Component && !(pair.Key is GameObject)) CopyFields(pair.Key, pair.Value, map);
            root.name = src.name + "(Clone)";
            root.transform.localPosition = src.transform.position;
            root.transform.localRotation = src.transform.rotation;
            root.transform.localScale = src.transform.localScale;
            root.SetActive(src.activeSelf);
            return map[original];
        }

        static GameObject Build(GameObject s, Transform parent, Dictionary<Object, Object> map)
        {
            var d = new GameObject(s.name) { layer = s.layer, tag = s.tag, hideFlags = s.hideFlags };
            if (parent == null) d.SetActive(false);
            else d.transform.SetParent(parent, false);
            if (parent != null) d.SetActive(s.activeSelf);
            if (s.transform.GetType() != typeof(Transform)) d.AddComponent(s.transform.GetType());
            map[s] = d;
            map[s.transform] = d.transform;
            d.transform.localPosition = s.transform.localPosition;
            d.transform.localRotation = s.transform.localRotation;
            d.transform.localScale = s.transform.localScale;
            foreach (var c in s.components)
                if (!(c is Transform))
                {
                    var k = (Component)Activator.CreateInstance(c.GetType(), true);
                    d.Attach(k);
                    if (c is Behaviour b) ((Behaviour)k).enabled = b.enabled;
                    map[c] = k;
                }
            foreach (var child in s.transform.children) Build(child.gameObject, d.transform, map);
            return d;
        }

        static void CopyFields(object s, object d, Dictionary<Object, Object> map)
        {
            // Unlike Unity's serializer, a copied value keeps its runtime type, so a subclass
            // stored in a [Serializable] field stays a subclass, and lists or arrays nested inside
            // lists or arrays are copied too, where Unity leaves them out.
            for (var t = s.GetType(); !engineBases.Contains(t); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if ((t.Assembly == typeof(Object).Assembly || (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly)
                        && TryCopy(f.GetValue(s), map, out var v))
                        f.SetValue(d, v);
        }

        static bool TryCopy(object v, Dictionary<Object, Object> map, out object r)
        {
            r = v;
            if (v == null || v is string) return true;
            if (v is Object o)
            {
                if (map.TryGetValue(o, out var m)) r = m;
                return true;
            }
            var t = v.GetType();
            if (v is Array a)
            {
                var copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) if (TryCopy(a.GetValue(i), map, out var e)) copy.SetValue(e, i);
                r = copy;
                return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (var item in (IList)v) copy.Add(TryCopy(item, map, out var e) ? e : null);
                r = copy;
                return true;
            }
            bool user = t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System");
            if (user && !t.IsPrimitive && !t.IsEnum)
            {
                try { r = Activator.CreateInstance(t, true); }
                catch (MissingMethodException) { r = RuntimeHelpers.GetUninitializedObject(t); }
                CopyFields(v, r, map);
                return true;
            }
            return t.IsValueType;
        }
    }
}
