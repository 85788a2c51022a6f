// Stand-in for UnityEngine.SceneManagement: the host registers a builder for each scene of the build,
// in build-index order, and a load replaces the active scene at the end of the frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public class Scene
    {
        public string name;
        internal readonly List<GameObject> roots = new List<GameObject>();
        internal bool loaded;

        internal void Add(GameObject root)
        {
            root.rootScene = this;
            roots.Add(root);
            root.Activate();
        }

        /// <summary>
        /// Every object of the scene, active or not, parents before their children.
        /// </summary>
        public IEnumerable<GameObject> All()
        {
            foreach (GameObject root in roots.ToArray())
                foreach (GameObject g in root.WithChildren())
                    yield return g;
        }
    }

    public static class SceneManager
    {
        static readonly List<string> names = new List<string>();
        static readonly List<Action> builders = new List<Action>();
        static Scene active = new Scene { loaded = true };
        static object pending;
        internal static Scene loading;

        /// <summary>
        /// Registers the next scene of the build: its name and what builds its objects.
        /// </summary>
        public static void AddScene(string name, Action build)
        {
            names.Add(name);
            builders.Add(build);
        }

        public static void LoadScene(int sceneBuildIndex) => pending = sceneBuildIndex;
        public static void LoadScene(string sceneName) => pending = sceneName;
        public static Scene GetActiveScene() => active;

        /// <summary>
        /// All of the new scene's objects get their values before any Awake or OnEnable runs.
        /// </summary>
        internal static void FinishLoad()
        {
            if (pending == null) return;
            int index = pending is int i ? i : names.IndexOf((string)pending);
            pending = null;
            if (index < 0 || index >= names.Count)
            {
                Debug.LogError("Scene is not in the build");
                return;
            }
            foreach (GameObject root in active.roots.ToArray()) root.Deactivate();
            active.loaded = false;
            EngineLoop.Clear();
            loading = new Scene { name = names[index] };
            builders[index]();
            active = loading;
            loading = null;
            active.loaded = true;
            foreach (GameObject root in active.roots.ToArray()) root.Activate();
        }
    }
}
