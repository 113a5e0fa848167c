// Stand-in for the Unity engine's scene management (build settings, single and additive loads,
// unloads): a plain stand-in so that the game's scripts run here. The host registers each buildable
// scene by name with the code that builds it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    internal class SceneData
    {
        public string name;
    }

    public struct Scene
    {
        internal readonly SceneData data;

        internal Scene(SceneData data)
        {
            this.data = data;
        }

        public string name => data?.name;

        public bool isLoaded => SceneManager.loaded.Contains(data);

        public GameObject[] GetRootGameObjects()
        {
            SceneData d = data;
            return Engine.objects.Where(o => d != null && o.transform.parent == null && o.sceneData == d).ToArray();
        }
    }

    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct LoadSceneParameters
    {
        public LoadSceneMode loadSceneMode;

        public LoadSceneParameters(LoadSceneMode mode)
        {
            loadSceneMode = mode;
        }
    }

    public static class SceneManager
    {
        class Operation
        {
            public string name;
            public bool load;
            public LoadSceneMode mode;
            public SceneData data;
            public int due;
            public AsyncOperation progress = new AsyncOperation();
        }

        static readonly Dictionary<string, Action> builds = new Dictionary<string, Action>();
        internal static readonly List<SceneData> loaded = new List<SceneData>();
        static readonly List<Operation> operations = new List<Operation>();
        internal static SceneData DontDestroyScene = new SceneData { name = "DontDestroyOnLoad" };
        internal static SceneData ActiveData;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        /// <summary>Adds a scene to the build settings, with the code that builds it.</summary>
        public static void Register(string sceneName, Action build)
        {
            builds[sceneName] = build;
        }

        internal static void Reset()
        {
            builds.Clear();
            loaded.Clear();
            operations.Clear();
            ActiveData = null;
            DontDestroyScene = new SceneData { name = "DontDestroyOnLoad" };
            sceneLoaded = null;
            sceneUnloaded = null;
            activeSceneChanged = null;
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            Queue(sceneName, true, mode, 0);
        }

        public static Scene LoadScene(string sceneName, LoadSceneParameters parameters)
        {
            return new Scene(Queue(sceneName, true, parameters.loadSceneMode, 0).data);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            // The load always finishes at the end of the next frame, whatever the scene, while
            // Unity's load takes as many frames as it needs.
            return Queue(sceneName, true, LoadSceneMode.Single, 1).progress;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            return Queue(sceneName, false, LoadSceneMode.Additive, 1).progress;
        }

        public static Scene GetActiveScene()
        {
            return new Scene(ActiveData);
        }

        static Operation Queue(string sceneName, bool load, LoadSceneMode mode, int delay)
        {
            Operation op = new Operation { name = sceneName, load = load, mode = mode, due = Engine.CurrentFrame + delay };
            if (load && !builds.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return op;
            }
            op.data = load ? new SceneData { name = sceneName } : null;
            operations.Add(op);
            return op;
        }

        /// <summary>The loads and unloads asked for, until none is left (the end of the frame).</summary>
        internal static void RunPending()
        {
            for (Operation op = Next(); op != null; op = Next())
            {
                operations.Remove(op);
                if (op.load)
                {
                    Load(op);
                }
                else
                {
                    SceneData scene = loaded.LastOrDefault(s => s.name == op.name);
                    if (scene == null)
                    {
                        Debug.LogError("Scene to unload is invalid");
                    }
                    else
                    {
                        Unload(scene);
                    }
                }
                op.progress.progress = 1;
            }
        }

        static Operation Next()
        {
            return operations.FirstOrDefault(o => o.due <= Engine.frame);
        }

        static void Load(Operation op)
        {
            if (op.mode == LoadSceneMode.Single)
            {
                loaded.ToList().ForEach(Unload);
            }
            loaded.Add(op.data);
            Engine.loadingScene = op.data;
            Engine.building = true;
            try
            {
                builds[op.name]();
            }
            finally
            {
                Engine.building = false;
            }
            Scene scene = new Scene(op.data);
            foreach (GameObject root in scene.GetRootGameObjects())
            {
                if (root.activeSelf && !root.destroyed)
                {
                    Engine.Wake(root);
                }
            }
            Engine.loadingScene = null;
            if (op.mode == LoadSceneMode.Single || ActiveData == null)
            {
                Scene old = GetActiveScene();
                ActiveData = op.data;
                activeSceneChanged?.Invoke(old, scene);
            }
            sceneLoaded?.Invoke(scene, op.mode);
        }

        static void Unload(SceneData scene)
        {
            foreach (GameObject root in new Scene(scene).GetRootGameObjects())
            {
                Object.Destroy(root);
            }
            loaded.Remove(scene);
            if (ActiveData == scene)
            {
                ActiveData = loaded.FirstOrDefault();
            }
            sceneUnloaded?.Invoke(new Scene(scene));
        }
    }
}
