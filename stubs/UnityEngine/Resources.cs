// Stand-in for UnityEngine.Resources: assets registered by the host, else files under <project>/Assets/Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly string[] textExts = { ".txt", ".json", ".bytes" };

        internal static string Norm(string path) => path.Replace('\\', '/').Trim('/');

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type systemTypeInstance)
        {
            path = Norm(path);
            if (EngineHost.assets.TryGetValue(path, out var a) && a && systemTypeInstance.IsInstanceOfType(a)) return a;
            string dir = Path.Combine(EngineHost.ProjectDir, "Assets", "Resources", Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            string name = Path.GetFileName(path);
            foreach (var f in Directory.GetFiles(dir).OrderBy(x => x, StringComparer.Ordinal))
                if (string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase))
                {
                    var o = LoadFile(f);
                    if (o != null && systemTypeInstance.IsInstanceOfType(o)) return o;
                }
            return null;
        }

        static Object LoadFile(string file)
        {
            if (cache.TryGetValue(file, out var o) && o) return o;
            string ext = Path.GetExtension(file).ToLowerInvariant(), name = Path.GetFileNameWithoutExtension(file);
            // Only text, .wav and .prefab files become assets in this stub, and any other file
            // gives null, whereas Unity also loads images, models and more.
            o = textExts.Contains(ext) ? new TextAsset(File.ReadAllBytes(file))
                : ext == ".wav" ? AudioClip.FromWavFile(file)
                : ext == ".prefab" ? EngineHost.CreatePrefab(name)
                : null;
            if (o == null) return null;
            o.name = name;
            return cache[file] = o;
        }
    }
}
