// Stands in for the engine's build list of scenes: the start registers, by name, the code that builds each scene.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class EngineStandIn
    {
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        /// <summary>
        /// Registers the builder of a scene. SceneManager.LoadScene / LoadSceneAsync run it with that scene active, so the
        /// objects it creates belong to the scene, and UnloadSceneAsync destroys its root objects.
        /// </summary>
        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }
    }
}
