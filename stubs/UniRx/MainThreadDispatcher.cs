// Stands in for UniRx's MainThreadDispatcher: micro coroutines and coroutines run by one object in the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    /// <summary>
    /// Runs routines for code that has no object of its own. Made on first use, on a
    /// GameObject kept across scenes; the frame loop calls its Update.
    /// </summary>
    public class MainThreadDispatcher : MonoBehaviour
    {
        private static MainThreadDispatcher instance;

        private readonly List<IEnumerator> updateRoutines = new List<IEnumerator>();
        private readonly List<IEnumerator> fixedUpdateRoutines = new List<IEnumerator>();

        private static MainThreadDispatcher Instance
        {
            get
            {
                if (instance == null)
                {
                    GameObject go = new GameObject("MainThreadDispatcher");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<MainThreadDispatcher>();
                }
                return instance;
            }
        }

        /// <summary>
        /// Steps the routine once per frame from the next Update on, whatever it yields, until it
        /// ends. A routine that throws is logged and dropped.
        /// </summary>
        public static void StartUpdateMicroCoroutine(IEnumerator routine)
        {
            Instance.updateRoutines.Add(routine);
        }

        /// <summary>
        /// As StartUpdateMicroCoroutine, on the fixed step. The frame loop has no physics step, so
        /// this is once per frame, before the Update routines, as FixedUpdate comes before Update.
        /// </summary>
        public static void StartFixedUpdateMicroCoroutine(IEnumerator routine)
        {
            Instance.fixedUpdateRoutines.Add(routine);
        }

        /// <summary>Runs the routine as a coroutine of the dispatcher's object, nested routines and waits included.</summary>
        public static new Coroutine StartCoroutine(IEnumerator routine)
        {
            return ((MonoBehaviour)Instance).StartCoroutine(routine);
        }

        private void Update()
        {
            Run(fixedUpdateRoutines);
            Run(updateRoutines);
        }

        /// <summary>Steps each routine present at the start; routines added meanwhile wait for the next frame.</summary>
        private static void Run(List<IEnumerator> routines)
        {
            int count = routines.Count;
            for (int i = 0; i < count; i++)
            {
                bool more;
                try
                {
                    more = routines[i].MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    more = false;
                }
                if (!more)
                {
                    routines[i] = null;
                }
            }
            routines.RemoveAll(routine => routine == null);
        }
    }
}
