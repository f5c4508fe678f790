// Stand-in for UnityEngine.SceneManagement: scenes by name, built by builders that the host registers (no scene files here).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive,
    }

    internal class SceneData
    {
        public string name;
        public bool loaded = true;
        public readonly List<GameObject> roots = new List<GameObject>();
    }

    public struct Scene
    {
        internal SceneData data;
        public string name => data?.name;
        public bool isLoaded => data != null && data.loaded;
        public bool IsValid() => data != null;
        public int rootCount => GetRootGameObjects().Length;
        public GameObject[] GetRootGameObjects() => data == null ? new GameObject[0] : data.roots.Where(Object.Alive).ToArray();
    }

    public static class SceneManager
    {
        private static readonly List<SceneData> scenes = new List<SceneData>();
        private static readonly Dictionary<string, Action<Scene>> builders = new Dictionary<string, Action<Scene>>();
        private static SceneData building, untitled;

        /// <summary>The scene that new objects join: the one being built, else the active (first loaded) one.</summary>
        internal static SceneData Target => building ?? scenes.FirstOrDefault() ?? (untitled ??= new SceneData { name = "Untitled" });

        public static int sceneCount => scenes.Count;
        public static Scene GetSceneAt(int index) => new Scene { data = scenes[index] };
        public static Scene GetSceneByName(string name) => new Scene { data = scenes.FirstOrDefault(s => s.name == name) };
        public static Scene GetActiveScene() => new Scene { data = Target };

        /// <summary>Registers what Unity would load from a scene file: the builder creates the scene's objects.</summary>
        public static void SetBuilder(string name, Action<Scene> builder) => builders[name] = builder;

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (!builders.TryGetValue(sceneName, out var builder))
            {
                Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            if (mode == LoadSceneMode.Single)
                foreach (var s in scenes.ToArray()) Unload(s);
            var data = new SceneData { name = sceneName };
            scenes.Add(data);
            var previous = building;
            building = data;
            Engine.deferLifecycle++;
            try
            {
                builder(new Scene { data = data });
            }
            finally
            {
                Engine.deferLifecycle--;
                building = previous;
            }
            foreach (var root in data.roots.ToArray()) Engine.Activate(root);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            // The scene is built and its objects activated before this returns, and the operation
            // comes back already done, whereas Unity loads the scene over later frames.
            LoadScene(sceneName, mode);
            var op = new AsyncOperation();
            op.SetDone();
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            var data = scenes.FirstOrDefault(s => s.name == sceneName);
            if (data == null) return null;
            // Unloading also happens at once in this stub, unlike Unity, whose unload completes
            // over later frames.
            Unload(data);
            var op = new AsyncOperation();
            op.SetDone();
            return op;
        }

        private static void Unload(SceneData data)
        {
            foreach (var root in data.roots.ToArray()) Engine.DestroyNow(root);
            data.loaded = false;
            scenes.Remove(data);
        }

        internal static IEnumerable<GameObject> AllRoots() =>
            scenes.Concat(untitled == null ? Enumerable.Empty<SceneData>() : new[] { untitled }).SelectMany(s => s.roots.ToArray()).ToArray();

        internal static void Reset()
        {
            scenes.Clear();
            builders.Clear();
            building = untitled = null;
        }
    }
}
