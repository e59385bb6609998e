// Stand-in for UnityEngine's Resources and TextAsset: files from <app dir>/Resources, prefabs from the layout's hooks, blank assets.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; private set; }
        public byte[] bytes { get; private set; }
        internal TextAsset(string file) { text = File.ReadAllText(file); bytes = File.ReadAllBytes(file); }
    }

    public static class Resources
    {
        public static Func<string, Type, Object> PrefabSource;
        public static Func<string, Type, Object[]> FolderSource;

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type type)
        {
            if (type.IsAssignableFrom(typeof(TextAsset)))
                foreach (var ext in new[] { ".txt", ".csv", ".json", ".bytes" })
                {
                    var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                    if (File.Exists(file)) return new TextAsset(file) { name = Path.GetFileName(path) };
                }
            var o = PrefabSource?.Invoke(path, type);
            if (o is GameObject g && typeof(Component).IsAssignableFrom(type)) o = g.GetComponent(type);
            if (o != null) return type.IsInstanceOfType(o) ? o : null;
            if (type.IsAbstract || type == typeof(Object) || type == typeof(GameObject) || type == typeof(TextAsset) || typeof(Component).IsAssignableFrom(type)) return null;
            // When no file or prefab is found, this makes a new instance of the requested type and
            // names it after the path, whereas Unity returns null for an asset that does not
            // exist.
            try { var a = (Object)Activator.CreateInstance(type, true); a.name = Path.GetFileName(path); return a; }
            catch (MissingMethodException) { return null; }
        }

        public static Object[] LoadAll(string path, Type systemTypeInstance) =>
            (FolderSource?.Invoke(path, systemTypeInstance) ?? new Object[0]).Where(systemTypeInstance.IsInstanceOfType).ToArray();
    }
}
