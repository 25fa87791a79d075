/*
 * At wake-up, asks the assigned SceneLoadingSystem to load the profile named by the "LoadProfile"
 * string game variable.
 */
using Common;
using UnityEngine;

namespace Game
{
    class MainScenesLoaderHandler : MonoBehaviour
    {
        /// <summary>
        /// Load profile game variable name
        /// </summary>
        private static StringGameVariable LOAD_PROFILE = new StringGameVariable("LoadProfile");

        [SerializeField]
        private SceneLoadingSystem loadingSystem;

        public MainScenesLoaderHandler()
        {

        }

        private void Awake()
        {
            Assertion.AssertNotNull(loadingSystem);

            loadingSystem.Load(LOAD_PROFILE.Value);
        }
    }
}
