// Stands in for the engine's MonoBehaviour: the base of the game's scripts, with coroutines and timed calls.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Base of scripts. The frame loop sends Awake, OnEnable, Start, Update, OnGUI, OnDisable and OnDestroy found by name.</summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool enableSent;
        internal bool started;

        /// <summary>Runs the routine up to its first yield now, then on with the frames; stops when the object is deactivated or destroyed.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutine.Start(routine, this);
        }

        /// <summary>Calls the named method after time seconds, then every repeatRate seconds (scaled time).</summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            MethodInfo method = Messages.Find(GetType(), methodName);
            if (method == null)
            {
                Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }
            World.invokes.Add(new World.Invocation(this, method, Time.time + time, repeatRate));
        }
    }
}
