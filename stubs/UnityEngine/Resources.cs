// Stand-in for UnityEngine.Resources: assets from the Resources folder beside the build (text files;
// a .prefab file is a blank prefab holding the components named on its lines; a .png is a blank
// sprite), and objects that the host registers under a path (the assets a scene or prefab would reference).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] _bytes;

        public TextAsset() : this("") { }
        public TextAsset(string text) { _bytes = System.Text.Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { _bytes = bytes; }

        public string text { get { return System.Text.Encoding.UTF8.GetString(_bytes); } }
        public byte[] bytes { get { return _bytes; } }
        public override string ToString() { return text; }
    }

    public static class Resources
    {
        private static Dictionary<string, Object> _registered = new Dictionary<string, Object>();

        /// <summary>Registers an object under a Resources path, as the project's assets would hold it.</summary>
        public static void Register(string path, Object asset) { _registered[path] = asset; }

        internal static void Clear() { _registered = new Dictionary<string, Object>(); }

        public static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type type)
        {
            if (_registered.TryGetValue(path, out Object o) && Object.IsAlive(o) && type.IsInstanceOfType(o)) return o;
            string dir = Path.Combine(Folder, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            string file = Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path));
            if (file == null) return null;
            string ext = Path.GetExtension(file);
            if (ext == ".prefab")
            {
                if (!type.IsAssignableFrom(typeof(GameObject))) return null;
                GameObject prefab = EngineHost.CreatePrefab(Path.GetFileName(path));
                foreach (string line in File.ReadAllLines(file).Where(l => l.Trim() != "")) prefab.AddComponent(typeof(Resources).Assembly.GetType(line.Trim(), true));
                _registered[path] = prefab;
                return prefab;
            }
            if (ext == ".png")
            {
                if (!type.IsAssignableFrom(typeof(Sprite))) return null;
                return _registered[path] = new Sprite { name = Path.GetFileName(path) };
            }
            if (!type.IsAssignableFrom(typeof(TextAsset))) return null;
            return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            return _registered.Where(p => p.Key.StartsWith(path) && p.Value is T).Select(p => (T)p.Value).ToArray();
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }
    }
}
