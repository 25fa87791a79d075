// Stands in for the engine's UI callbacks (UnityEngine.Events), which the editor wires and the start wires here.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>A callback without argument.</summary>
    public delegate void UnityAction();

    /// <summary>A callback with one argument.</summary>
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>A list of callbacks without argument; an Instantiate copy gets its own list.</summary>
    [Serializable]
    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        /// <summary>Adds a callback.</summary>
        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        /// <summary>Calls every callback in the order added.</summary>
        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
            {
                call();
            }
        }
    }

    /// <summary>A list of callbacks with one argument; an Instantiate copy gets its own list.</summary>
    [Serializable]
    public abstract class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        /// <summary>Adds a callback.</summary>
        public void AddListener(UnityAction<T0> call)
        {
            listeners.Add(call);
        }

        /// <summary>Calls every callback in the order added.</summary>
        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToArray())
            {
                call(arg0);
            }
        }
    }
}
