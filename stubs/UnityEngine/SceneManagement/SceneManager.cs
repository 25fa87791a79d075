// Stands in for the engine's scene loading (UnityEngine.SceneManagement, AsyncOperation): scenes are built by the start's registered builders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>An operation that ends when isDone; a coroutine that yields it waits for that.</summary>
    public class AsyncOperation : CustomYieldInstruction
    {
        private readonly Func<bool> done;

        internal AsyncOperation(Func<bool> done)
        {
            this.done = done;
        }

        /// <summary>True once the operation is over.</summary>
        public bool isDone
        {
            get { return done(); }
        }

        /// <summary>True while the operation runs.</summary>
        public override bool keepWaiting
        {
            get { return !isDone; }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Whether loading a scene first unloads the others.</summary>
    public enum LoadSceneMode
    {
        /// <summary>Unload the loaded scenes first.</summary>
        Single,
        /// <summary>Add to the loaded scenes.</summary>
        Additive
    }

    /// <summary>Loads and unloads the scenes the start registered (EngineStandIn.RegisterScene).</summary>
    public static class SceneManager
    {
        private static readonly List<string> loaded = new List<string>();

        internal static void ClearLoaded()
        {
            loaded.Clear();
        }

        /// <summary>Loads a scene now, unloading the others.</summary>
        public static void LoadScene(string sceneName)
        {
            Load(sceneName, LoadSceneMode.Single);
        }

        /// <summary>Loads a scene now; the returned operation is already done (null if the scene is unknown).</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            return Load(sceneName, mode) ? new AsyncOperation(() => true) : null;
        }

        /// <summary>Destroys the root objects of a loaded scene (at the end of the frame); null if it isn't loaded.</summary>
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            if (!loaded.Remove(sceneName))
            {
                Debug.LogError("Scene to unload is invalid: " + sceneName);
                return null;
            }
            Unload(sceneName);
            return new AsyncOperation(() => true);
        }

        /// <summary>
        /// Runs the scene's builder with the scene active, so the objects it makes belong to it. A single load first
        /// destroys every root but those kept by DontDestroyOnLoad and leaves the new scene active; an additive load
        /// gives the active scene back after.
        /// </summary>
        private static bool Load(string sceneName, LoadSceneMode mode)
        {
            Action build;
            if (!EngineStandIn.scenes.TryGetValue(sceneName, out build))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded: the start registered no such scene.");
                return false;
            }
            string previous = World.ActiveSceneName;
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in World.objects.ToArray())
                {
                    if (go.transform.parent == null && go.sceneName != World.DontDestroyOnLoadScene)
                    {
                        Object.DestroyImmediate(go);
                    }
                }
                loaded.Clear();
                previous = null;
            }
            loaded.Add(sceneName);
            World.ActiveSceneName = sceneName;
            build();
            if (previous != null)
            {
                World.ActiveSceneName = previous;
            }
            return true;
        }

        private static void Unload(string sceneName)
        {
            foreach (GameObject go in World.objects.ToArray())
            {
                if (go.transform.parent == null && go.sceneName == sceneName)
                {
                    Object.Destroy(go);
                }
            }
            if (World.ActiveSceneName == sceneName)
            {
                World.ActiveSceneName = loaded.Count > 0 ? loaded[0] : null;
            }
        }
    }
}
