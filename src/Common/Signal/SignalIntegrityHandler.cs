using System.Collections.Generic;
using UnityEngine;

namespace Common.Signal
{
    /// <summary>
    /// Adds signal listeners for the components of its object and removes them all when the
    /// object is destroyed, so no signal keeps calling into a destroyed component.
    /// </summary>
    public class SignalIntegrityHandler : MonoBehaviour
    {
        private readonly List<KeyValuePair<Signal, Signal.SignalListener>> entries =
            new List<KeyValuePair<Signal, Signal.SignalListener>>();

        /// <summary>
        /// Adds the listener to the signal now and remembers the pair for OnDestroy.
        /// </summary>
        public void Add(Signal signal, Signal.SignalListener listener)
        {
            signal.AddListener(listener);
            entries.Add(new KeyValuePair<Signal, Signal.SignalListener>(signal, listener));
        }

        private void OnDestroy()
        {
            for (int i = 0; i < entries.Count; ++i)
            {
                entries[i].Key.RemoveListener(entries[i].Value);
            }
            entries.Clear();
        }
    }
}
