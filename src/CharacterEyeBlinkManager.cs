using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Lazily created singleton that makes every live, shown CharacterView blink: eyes close for
    /// BLINK_DURATION once every BLINK_INTERVAL seconds of its own.
    /// </summary>
    public class CharacterEyeBlinkManager : MonoBehaviour
    {
        private const float BLINK_INTERVAL = 4f;
        private const float BLINK_DURATION = 0.15f;

        private static CharacterEyeBlinkManager INSTANCE = null;

        private readonly HashSet<CharacterView> views = new HashSet<CharacterView>();

        public static CharacterEyeBlinkManager Instance
        {
            get
            {
                if (INSTANCE == null)
                {
                    // Created on first access, so a scene never needs to contain one.
                    GameObject go = new GameObject("CharacterEyeBlinkManager");
                    go.AddComponent<DontDestroyOnLoadComponent>();
                    INSTANCE = go.AddComponent<CharacterEyeBlinkManager>();
                }
                return INSTANCE;
            }
        }

        public void Add(CharacterView view)
        {
            // Each view starts its cycle at a random point so the crowd does not blink at once.
            view.BlinkPolledTime = Random.Range(0f, BLINK_INTERVAL);
            views.Add(view);
        }

        public void Remove(CharacterView view)
        {
            views.Remove(view);
        }

        /// <summary>
        /// Views not loaded yet (no body set) or pooled away are skipped.
        /// </summary>
        private void Update()
        {
            foreach (CharacterView view in views)
            {
                if (view.BodySet == null || !view.gameObject.activeInHierarchy)
                {
                    continue;
                }

                float before = view.BlinkPolledTime;
                view.BlinkPolledTime += Time.deltaTime;
                if (before < BLINK_INTERVAL && view.BlinkPolledTime >= BLINK_INTERVAL)
                {
                    view.ShowClosedEyes();
                }
                else if (view.BlinkPolledTime >= BLINK_INTERVAL + BLINK_DURATION)
                {
                    view.ShowOpenedEyes();
                    view.BlinkPolledTime = 0f;
                }
            }
        }
    }
}
