// Stand-in for Unity's UnityEngine.SceneManagement: scenes are not written, so a loaded scene is empty until the
// Host adds scripts. Loading destroys every object not kept by DontDestroyOnLoad (unless additive) at the next frame.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal static readonly Scene DontDestroy = new Scene { name = "DontDestroyOnLoad", handle = -1 };
        public string name { get; internal set; }
        public int handle { get; internal set; }
        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
        public override bool Equals(object o) => o is Scene s && s == this;
        public override int GetHashCode() => handle;
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        internal static readonly List<Scene> Loaded = new List<Scene> { new Scene { name = "Loading", handle = 1 } };
        static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> pending = new List<(string, LoadSceneMode, AsyncOperation)>();
        static Scene active = Loaded[0];
        static int nextHandle = 2;

        public static event UnityAction<Scene, Scene> activeSceneChanged;
        public static int sceneCount => Loaded.Count;
        public static Scene GetActiveScene() => active;
        public static Scene GetSceneAt(int index) => Loaded[index];

        /// <summary>
        /// Build index 0 is named Loading and any other index Scene N here, where Unity takes scene
        /// names from the build settings.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex == 0 ? "Loading" : "Scene " + sceneBuildIndex);
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => LoadSceneAsync(sceneName, mode).progress = 0.9f;
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            pending.Add((sceneName, mode, op));
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(Loaded.FirstOrDefault(s => s.name == sceneName));
        /// <summary>
        /// Unlike Unity, the unload is done at once, and the last loaded scene can be unloaded too,
        /// which Unity refuses.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            var op = new AsyncOperation();
            foreach (GameObject g in EngineLoop.Objects.Where(g => g.transform.parent == null && g.scene == scene).ToList()) g.DestroyNow();
            Loaded.RemoveAll(s => s == scene);
            if (active == scene && Loaded.Count > 0) SetActive(Loaded[0]);
            op.Complete();
            return op;
        }

        // Called by EngineLoop at the end of each frame: a load asked for in a frame happens at its end (an async
        // one a frame later, after reaching progress 0.9), and waits there while allowSceneActivation is false.
        internal static void ProcessPending()
        {
            foreach (var p in pending.ToList())
            {
                if (p.op.progress < 0.9f) { p.op.progress = 0.9f; continue; }
                if (!p.op.allowSceneActivation) continue;
                pending.Remove(p);
                var scene = new Scene { name = p.name, handle = nextHandle++ };
                if (p.mode == LoadSceneMode.Single)
                {
                    foreach (GameObject g in EngineLoop.Objects.Where(g => g.transform.parent == null && g.scene != Scene.DontDestroy).ToList()) g.DestroyNow();
                    Loaded.Clear();
                    Loaded.Add(scene);
                    SetActive(scene);
                    Time.LevelLoaded();
                }
                else Loaded.Add(scene);
                // A console line of this stub's own; Unity writes no such log on a scene load.
                System.Console.WriteLine("[Scene] " + p.name + (p.mode == LoadSceneMode.Additive ? " (additive)" : ""));
                p.op.Complete();
            }
        }

        static void SetActive(Scene scene)
        {
            Scene old = active;
            active = scene;
            activeSceneChanged?.Invoke(old, scene);
        }
    }
}
