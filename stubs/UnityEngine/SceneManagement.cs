// Stand-in for Unity's scene management : scenes are setups the host registered; loading ends the active scene's objects.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0    }

    public partial struct Scene : IEquatable<Scene>
    {
        internal readonly int handleValue;

        internal Scene(int handle)
        {
            handleValue = handle;
        }

        public string name => SceneManager.Info(handleValue)?.name;

        public bool Equals(Scene other) => handleValue == other.handleValue;

        public override bool Equals(object obj) => obj is Scene s && Equals(s);

        public override int GetHashCode() => handleValue;
    }

    public static partial class SceneManager
    {
        internal sealed class SceneInfo
        {
            public string name;
            public int buildIndex;
            public bool loaded;
        }

        private sealed class Registration
        {
            public string name;
            public Action setup;
            public int buildIndex;
        }

        private sealed class PendingLoad
        {
            public Registration scene;
            public LoadSceneMode mode;
            public AsyncOperation operation;
        }

        internal const int DontDestroyOnLoadHandle = -1;
        private static readonly Dictionary<int, SceneInfo> scenes = new Dictionary<int, SceneInfo>();
        private static readonly List<Registration> registered = new List<Registration>();
        private static readonly Queue<PendingLoad> pending = new Queue<PendingLoad>();
        private static int activeHandle;
        private static int loadingHandle;
        private static int nextHandle;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        // The scene new objects join: the one being set up, else the active one.
        internal static int CreationHandle => loadingHandle != 0 ? loadingHandle : activeHandle;

        public static int sceneCountInBuildSettings => registered.Count;

        internal static SceneInfo Info(int handle)
        {
            scenes.TryGetValue(handle, out SceneInfo info);
            return info;
        }

        internal static void Reset()
        {
            scenes.Clear();
            registered.Clear();
            pending.Clear();
            sceneLoaded = null;
            sceneUnloaded = null;
            nextHandle = 0;
            loadingHandle = 0;
            scenes[DontDestroyOnLoadHandle] = new SceneInfo { name = "DontDestroyOnLoad", buildIndex = -1, loaded = true };
            activeHandle = ++nextHandle;
            // The starting scene has no name and build index -1, while a Unity player starts in
            // the scene at build index 0, with that scene's name.
            scenes[activeHandle] = new SceneInfo { name = "", buildIndex = -1, loaded = true };
        }

        static SceneManager()
        {
            Reset();
        }

        internal static void Register(string name, Action setup, int buildIndex)
        {
            registered.RemoveAll(r => r.name == name);
            if (buildIndex < 0)
            {
                buildIndex = 0;
                while (registered.Exists(r => r.buildIndex == buildIndex))
                {
                    buildIndex++;
                }
            }
            registered.Add(new Registration { name = name, setup = setup, buildIndex = buildIndex });
            registered.Sort((a, b) => a.buildIndex.CompareTo(b.buildIndex));
        }

        internal static string NameAt(int buildIndex)
        {
            return registered.Find(r => r.buildIndex == buildIndex)?.name;
        }

        public static Scene GetActiveScene()
        {
            return new Scene(activeHandle);
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Enqueue(registered.Find(r => r.name == sceneName), "'" + sceneName + "'", mode, null);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            Enqueue(registered.Find(r => r.buildIndex == sceneBuildIndex), "with build index " + sceneBuildIndex, mode, null);
        }

        private static AsyncOperation Enqueue(Registration scene, string what, LoadSceneMode mode, AsyncOperation op)
        {
            if (scene == null)
            {
                Debug.LogError("Scene " + what + " couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            pending.Enqueue(new PendingLoad { scene = scene, mode = mode, operation = op });
            return op;
        }

        // Runs queued loads (at the start and the end of a frame).
        internal static void ProcessPending()
        {
            while (pending.Count > 0)
            {
                PendingLoad load = pending.Dequeue();
                if (load.mode == LoadSceneMode.Single)
                {
                    foreach (int handle in new List<int>(scenes.Keys))
                    {
                        if (handle != DontDestroyOnLoadHandle && scenes[handle].loaded)
                        {
                            Unload(handle);
                        }
                    }
                }
                int h = ++nextHandle;
                scenes[h] = new SceneInfo { name = load.scene.name, buildIndex = load.scene.buildIndex, loaded = true };
                if (load.mode == LoadSceneMode.Single)
                {
                    activeHandle = h;
                }
                Time.MarkLevelLoad();
                var made = new List<GameObject>();
                loadingHandle = h;
                Engine.deferred = made;
                try
                {
                    load.scene.setup?.Invoke();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                finally
                {
                    Engine.deferred = null;
                    loadingHandle = 0;
                }
                Engine.EndDeferred(made);
                sceneLoaded?.Invoke(new Scene(h), load.mode);
                load.operation?.Complete();
            }
        }

        private static void Unload(int handle)
        {
            foreach (GameObject go in Engine.gameObjects.ToArray())
            {
                if (go && go.transform.parent == null && go.sceneHandle == handle)
                {
                    Engine.DestroyNow(go);
                }
            }
            scenes[handle].loaded = false;
            sceneUnloaded?.Invoke(new Scene(handle));
            scenes.Remove(handle);
        }
    }

    public static partial class SceneUtility
    {
        internal static string PathOf(string sceneName)
        {
            // Always under Assets/Scenes, while Unity gives the path where the scene asset
            // actually sits in the build settings.
            return "Assets/Scenes/" + sceneName + ".unity";
        }

        public static string GetScenePathByBuildIndex(int buildIndex)
        {
            string name = SceneManager.NameAt(buildIndex);
            return name == null ? "" : PathOf(name);
        }
    }
}
