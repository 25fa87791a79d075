// Stands in for the engine's player loop: the live objects, the messages sent to behaviours, timers and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Every live object and what the frame loop runs on them.</summary>
    internal static class World
    {
        /// <summary>The scene that DontDestroyOnLoad moves a root to.</summary>
        internal const string DontDestroyOnLoadScene = "DontDestroyOnLoad";

        /// <summary>The scene new objects belong to (SceneManagement sets it).</summary>
        internal static string ActiveSceneName = "Main";

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        private static readonly List<Object> pendingDestroy = new List<Object>();

        /// <summary>Every live GameObject, roots and children.</summary>
        internal static IEnumerable<GameObject> AllObjects
        {
            get { return objects; }
        }

        /// <summary>One frame: clock, Start, Update, timers, coroutines, OnGUI, end-of-frame destroys, input edges.</summary>
        internal static void Frame(float deltaTime)
        {
            Time.Advance(deltaTime);
            bool started = true;
            while (started)
            {
                started = false;
                foreach (MonoBehaviour behaviour in behaviours.ToArray())
                {
                    if (!behaviour.started && !behaviour.destroyed && behaviour.awoken && behaviour.isActiveAndEnabled)
                    {
                        behaviour.started = true;
                        started = true;
                        Messages.Send(behaviour, "Start");
                    }
                }
            }
            SendToRunning("Update");
            foreach (Invocation invocation in invokes.ToArray())
            {
                invocation.Run();
            }
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (!coroutine.done && coroutine.Ready)
                {
                    coroutine.Advance();
                }
            }
            coroutines.RemoveAll(c => c.done);
            SendToRunning("OnGUI");
            while (pendingDestroy.Count > 0)
            {
                Object[] doomed = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object obj in doomed)
                {
                    DestroyNow(obj);
                }
            }
            Input.EndFrame();
        }

        /// <summary>Destroys every object and forgets every timer and coroutine; the clock goes back to zero.</summary>
        internal static void Reset()
        {
            // An OnDestroy may make new objects (a singleton asked for while tearing down), so the
            // roots are taken again until none is left.
            for (int pass = 0; pass < 4 && objects.Count > 0; pass++)
            {
                foreach (GameObject go in objects.ToArray())
                {
                    if (go.transform.parent == null)
                    {
                        DestroyNow(go);
                    }
                }
            }
            objects.Clear();
            Input.ResetState();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroy.Clear();
            Time.ResetClock();
        }

        /// <summary>Awake (once), then OnEnable if enabled, for a behaviour whose object is active.</summary>
        internal static void Awaken(Component component)
        {
            if (!(component is MonoBehaviour behaviour))
            {
                return;
            }
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Messages.Send(behaviour, "Awake");
            }
            if (behaviour.enabled && !behaviour.enableSent && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy)
            {
                behaviour.enableSent = true;
                Messages.Send(behaviour, "OnEnable");
            }
        }

        /// <summary>Sends OnEnable or OnDisable to a behaviour switched on an active object.</summary>
        internal static void SetEnabled(MonoBehaviour behaviour, bool value)
        {
            if (value)
            {
                Awaken(behaviour);
            }
            else if (behaviour.enableSent)
            {
                behaviour.enableSent = false;
                Messages.Send(behaviour, "OnDisable");
            }
        }

        /// <summary>Sends the activation messages when go's activeInHierarchy changed from was.</summary>
        internal static void ActivationChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (now && !was)
            {
                Activate(go);
            }
            else if (was && !now)
            {
                Deactivate(go);
            }
        }

        /// <summary>Awake/OnEnable on an object that became active and on its active children.</summary>
        internal static void Activate(GameObject go)
        {
            foreach (Component component in go.components.ToArray())
            {
                if (go.activeInHierarchy)
                {
                    Awaken(component);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf && child.gameObject.activeInHierarchy)
                {
                    Activate(child.gameObject);
                }
            }
        }

        /// <summary>OnDisable, and the end of its coroutines, for each behaviour of an object that became inactive and of its children.</summary>
        private static void Deactivate(GameObject go)
        {
            foreach (Component component in go.components.ToArray())
            {
                if (component is MonoBehaviour behaviour)
                {
                    SetEnabled(behaviour, false);
                    StopCoroutines(behaviour);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    Deactivate(child.gameObject);
                }
            }
        }

        /// <summary>Destroys obj at the end of the frame.</summary>
        internal static void DestroyLater(Object obj)
        {
            if (!pendingDestroy.Contains(obj))
            {
                pendingDestroy.Add(obj);
            }
        }

        /// <summary>Destroys obj now: OnDisable and OnDestroy to its behaviours, a GameObject with its children.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy)
                {
                    Deactivate(go);
                }
                DestroyTree(go);
                go.transform.parent?.children.Remove(go.transform);
                return;
            }
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted; destroy its GameObject.");
                return;
            }
            if (obj is Component component)
            {
                if (component is MonoBehaviour behaviour)
                {
                    SetEnabled(behaviour, false);
                    StopCoroutines(behaviour);
                }
                DestroyComponent(component);
                component.gameObject.components.Remove(component);
                return;
            }
            obj.destroyed = true;
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (Component component in go.components.ToArray())
            {
                DestroyComponent(component);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                DestroyTree(child.gameObject);
            }
            go.destroyed = true;
            objects.Remove(go);
        }

        private static void DestroyComponent(Component component)
        {
            if (component is MonoBehaviour behaviour)
            {
                if (behaviour.awoken)
                {
                    Messages.Send(behaviour, "OnDestroy");
                }
                behaviours.Remove(behaviour);
            }
            component.destroyed = true;
        }

        private static void StopCoroutines(MonoBehaviour behaviour)
        {
            foreach (Coroutine coroutine in coroutines)
            {
                if (coroutine.owner == behaviour)
                {
                    coroutine.Stop();
                }
            }
        }

        /// <summary>Sends the message to every started behaviour that is alive, active and enabled.</summary>
        internal static void SendToRunning(string message)
        {
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (behaviour.started && !behaviour.destroyed && behaviour.isActiveAndEnabled)
                {
                    Messages.Send(behaviour, message);
                }
            }
        }

        /// <summary>A method called by name after a delay, then at a rate (InvokeRepeating).</summary>
        internal sealed class Invocation
        {
            private readonly MonoBehaviour owner;
            private readonly MethodInfo method;
            private readonly float rate;
            private float next;

            internal Invocation(MonoBehaviour owner, MethodInfo method, float next, float rate)
            {
                this.owner = owner;
                this.method = method;
                this.next = next;
                this.rate = rate;
            }

            /// <summary>Calls the method as often as its time has come; drops itself once its owner is destroyed.</summary>
            internal void Run()
            {
                while (!owner.destroyed && Time.time >= next)
                {
                    Messages.Invoke(owner, method);
                    next += rate;
                }
                if (owner.destroyed)
                {
                    invokes.Remove(this);
                }
            }
        }
    }

    /// <summary>Finds the messages by name: any visibility, declared on the class or a base class, the most derived one.</summary>
    internal static class Messages
    {
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<(Type, string), MethodInfo> found = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>The parameterless method name on type or its bases, or null.</summary>
        internal static MethodInfo Find(Type type, string name)
        {
            if (!found.TryGetValue((type, name), out MethodInfo method))
            {
                for (Type t = type; method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethod(name, Declared, null, Type.EmptyTypes, null);
                }
                found[(type, name)] = method;
            }
            return method;
        }

        /// <summary>Calls the message if the behaviour has it; an IEnumerator result runs as a coroutine.</summary>
        internal static void Send(MonoBehaviour behaviour, string name)
        {
            MethodInfo method = Find(behaviour.GetType(), name);
            if (method != null)
            {
                Invoke(behaviour, method);
            }
        }

        /// <summary>Calls method on behaviour; an exception is logged, as the engine does, and the frame goes on.</summary>
        internal static void Invoke(MonoBehaviour behaviour, MethodInfo method)
        {
            try
            {
                if (method.Invoke(behaviour, null) is IEnumerator routine)
                {
                    Coroutine.Start(routine, behaviour);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }
    }
}
