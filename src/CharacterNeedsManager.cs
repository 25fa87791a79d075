/*
 * Keeps the CharacterNeeds instances that registered themselves and, from its own Update, calls
 * ExecuteUpdate on each active one every frame. On each day-changed signal it resets the needs of
 * active instances to their defaults. The singleton is created lazily on first access, on a new
 * GameObject marked to survive scene loads. A CharacterNeeds Awake is therefore enough to create
 * it.
 */
namespace Game {
    using System.Collections.Generic;
    using Common.Utils;
    using Common.Signal;
    using UnityEngine;

    /// <summary>
    /// An object that will manage all the <see cref="CharacterNeeds"/> instances.
    /// </summary>
    internal class CharacterNeedsManager : AcademiaComponent {
        /// <summary>
        /// Filled by CharacterNeeds Awake and emptied by its OnDestroy; Add does not check for
        /// duplicates.
        /// </summary>
        private SimpleList<CharacterNeeds> instanceList = new SimpleList<CharacterNeeds> ();

        #region Singleton
        private static CharacterNeedsManager INSTANCE = null;

        /// <summary>
        /// Gets the singleton instance.
        /// </summary>
        /// <value>The singleton instance.</value>
        public static CharacterNeedsManager Instance {
            get {
                // Unity runs Awake when AddComponent adds the component to an active object, so
                // the day listener is registered before the instance is returned.
                if (INSTANCE == null) {
                    GameObject singleton = new GameObject ("CharacterNeedsManager");
                    singleton.AddComponent<DontDestroyOnLoadComponent> ();
                    INSTANCE = singleton.AddComponent<CharacterNeedsManager> ();
                }

                return INSTANCE;
            }
        }
        #endregion

        #region MonoBehaviour
        private void Awake () {
            GameSignals.DAY_CHANGED.AddListener (OnDayChanged);
        }

        private void OnDestroy () {
            GameSignals.DAY_CHANGED.RemoveListener (OnDayChanged);
        }

        private void OnDayChanged (ISignalParameters parameters) {
            for (int instanceCtr = 0; instanceCtr < instanceList.Count; instanceCtr++) {
                // Inactive characters are skipped and keep their current need values through the
                // day change.
                if (instanceList[instanceCtr].gameObject.activeInHierarchy == false) {
                    continue;
                }

                instanceList[instanceCtr].ResetAll ();
            }
        }

        /// <summary>
        /// Add the specified <paramref name="instance"/>.
        /// </summary>
        /// <param name="instance">The instance to be added.</param>
        public void Add (CharacterNeeds instance) {
            instanceList.Add (instance);
        }

        /// <summary>
        /// Remove the specified <paramref name="instance"/>.
        /// </summary>
        /// <param name="instance">The instance to be removed.</param>
        public void Remove (CharacterNeeds instance) {
            instanceList.Remove (instance);
        }

        /// <summary>
        /// Needs of inactive characters do not advance, and their ExecuteUpdate is not called.
        /// </summary>
        private void Update () {
            for (int instanceCtr = 0; instanceCtr < instanceList.Count; instanceCtr++) {
                if (instanceList[instanceCtr].gameObject.activeInHierarchy == false) {
                    continue;
                }

                instanceList[instanceCtr].ExecuteUpdate ();
            }
        }
        #endregion MonoBehaviour
    }
}
