// Stand-in for UnityEngine.Resources: assets are JSON files <RootFolder>/<path>.json; Sprite, AudioClip and Font are placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static string root = Path.Combine(AppContext.BaseDirectory, "Resources");
        static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();
        public static string RootFolder { get => root; set { root = value; cache.Clear(); } }

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type type)
        {
            if (string.IsNullOrEmpty(path)) return null;
            if (cache.TryGetValue((path, type), out var asset) && asset) return asset;
            var file = Path.Combine(root, path + ".json");
            bool placeholder = type == typeof(Sprite) || type == typeof(AudioClip) || type == typeof(Font);
            // GameObject, component and abstract types always load as null here, and other
            // non-placeholder types need a JSON file. Unity's Resources.Load also returns prefabs
            // and their root components.
            if (!placeholder && (!File.Exists(file) || type.IsAbstract || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))) return null;
            asset = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : (Object)Activator.CreateInstance(type, true);
            asset.name = Path.GetFileName(path);
            asset.assetPath = path;
            cache[(path, type)] = asset;
            if (!placeholder) JsonUtility.FromJsonOverwrite(File.ReadAllText(file), asset);
            return asset;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var dir = Path.Combine(root, path);
            if (!Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir, "*.json", SearchOption.AllDirectories)
                .Select(f => Path.GetRelativePath(root, f)[..^5].Replace('\\', '/'))
                .OrderBy(p => p, StringComparer.Ordinal)
                .Select(p => Load(p, typeof(T)) as T).Where(a => a != null).ToArray();
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object => new ResourceRequest(Load(path, typeof(T)));

        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            op.SetDone();
            return op;
        }
    }
}
