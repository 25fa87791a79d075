using System.Collections.Generic;

namespace Common.Signal
{
    /// <summary>
    /// A named, shared channel. Senders clear its parameters, add their own and dispatch; every
    /// listener then receives the signal itself as its parameters. Parameters stay until the next
    /// ClearParameters.
    /// </summary>
    public class Signal : ISignalParameters
    {
        /// <summary>
        /// Receives the parameters of a dispatched signal.
        /// </summary>
        public delegate void SignalListener(ISignalParameters parameters);

        private readonly string name;
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        private readonly List<SignalListener> listeners = new List<SignalListener>();

        /// <summary>
        /// Creates the channel with its name.
        /// </summary>
        public Signal(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// The channel's name.
        /// </summary>
        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// Adds a listener; it is called on every later Dispatch.
        /// </summary>
        public void AddListener(SignalListener listener)
        {
            listeners.Add(listener);
        }

        /// <summary>
        /// Removes a listener; it is not called again, even by a Dispatch under way.
        /// </summary>
        public void RemoveListener(SignalListener listener)
        {
            listeners.Remove(listener);
        }

        /// <summary>
        /// Removes every parameter.
        /// </summary>
        public void ClearParameters()
        {
            parameters.Clear();
        }

        /// <summary>
        /// Adds or replaces the value under the key.
        /// </summary>
        public void AddParameter(string key, object value)
        {
            parameters[key] = value;
        }

        /// <summary>
        /// The value under the key, or null when there is none.
        /// </summary>
        public object GetParameter(string key)
        {
            object value;
            return parameters.TryGetValue(key, out value) ? value : null;
        }

        /// <summary>
        /// True when a value was added under the key.
        /// </summary>
        public bool HasParameter(string key)
        {
            return parameters.ContainsKey(key);
        }

        /// <summary>
        /// Calls every listener with this signal's parameters. Listeners may add or remove
        /// listeners while it runs: those added wait for the next Dispatch, those removed are
        /// skipped.
        /// </summary>
        public void Dispatch()
        {
            SignalListener[] current = listeners.ToArray();
            for (int i = 0; i < current.Length; ++i)
            {
                if (listeners.Contains(current[i]))
                {
                    current[i](this);
                }
            }
        }
    }
}
