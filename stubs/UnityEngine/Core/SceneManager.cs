// Stand-in for the Unity engine: scene management. The build list is held here; scenes have no content, so
// loading one in Single mode destroys every root object not kept by DontDestroyOnLoad and leaves the scene empty.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        private static readonly string[] buildList = { "SplashScene", "GardenScene", "ShopScene", "FavoScene", "FacebookScene" };
        private static readonly List<Tuple<int, LoadSceneMode, AsyncOperation, int>> pending = new List<Tuple<int, LoadSceneMode, AsyncOperation, int>>();
        private static Scene active = new Scene { name = buildList[0], buildIndex = 0 };

        public static Scene GetActiveScene() { return active; }

        /// <summary>Loads at the end of the current frame.</summary>
        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }

        public static void LoadScene(string sceneName, LoadSceneMode mode) { Request(sceneName, mode, null, 0); }

        /// <summary>Loads at the end of the next frame; the operation is then done.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            return Request(sceneName, LoadSceneMode.Single, op, 1) ? op : null;
        }

        private static bool Request(string sceneName, LoadSceneMode mode, AsyncOperation op, int frames)
        {
            int index = Array.IndexOf(buildList, sceneName);
            if (index < 0)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return false;
            }
            pending.Add(Tuple.Create(index, mode, op, Time.frameCount + frames));
            return true;
        }

        // Called at the end of each frame.
        internal static void LoadPending()
        {
            foreach (var load in pending.ToArray())
            {
                if (load.Item4 > Time.frameCount) continue;
                pending.Remove(load);
                if (load.Item2 == LoadSceneMode.Single)
                {
                    foreach (Transform root in Transform.roots.ToArray())
                    {
                        if (!root.gameObject.keepOnLoad) Player.DestroyNow(root.gameObject, true);
                    }
                    active = new Scene { name = buildList[load.Item1], buildIndex = load.Item1 };
                }
                if (load.Item3 != null)
                {
                    load.Item3.progress = 1f;
                    load.Item3.isDone = true;
                }
            }
        }

        internal static void Clear()
        {
            pending.Clear();
            active = new Scene { name = buildList[0], buildIndex = 0 };
        }
    }
}
