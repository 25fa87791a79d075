// Stands in for UniRx's ReactiveProperty<T>: a value whose observers get it on subscribing and on each change.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    /// <summary>
    /// A value that tells its observers. Subscribing delivers the current value at once; setting
    /// notifies, in subscription order, only when the new value differs from the stored one.
    /// </summary>
    [Serializable]
    public class ReactiveProperty<T>
    {
        [SerializeField] private T value;

        /// <summary>
        /// Replaced, never changed in place, so a notification walks the observers it started
        /// with. Not serialized: a copy starts with none.
        /// </summary>
        [NonSerialized] private Action<T>[] observers;

        /// <summary>Starts at default(T).</summary>
        public ReactiveProperty()
        {
        }

        /// <summary>Starts at initialValue.</summary>
        public ReactiveProperty(T initialValue)
        {
            value = initialValue;
        }

        /// <summary>
        /// The value. Setting an equal value does nothing; a different one is stored first, then
        /// each observer gets it.
        /// </summary>
        public T Value
        {
            get { return value; }
            set
            {
                if (EqualityComparer<T>.Default.Equals(this.value, value))
                {
                    return;
                }
                this.value = value;
                Action<T>[] current = observers ?? Array.Empty<Action<T>>();
                for (int i = 0; i < current.Length; i++)
                {
                    current[i](value);
                }
            }
        }

        /// <summary>Adds an observer and hands it the current value at once.</summary>
        public void Subscribe(Action<T> onNext)
        {
            Action<T>[] current = observers ?? Array.Empty<Action<T>>();
            Action<T>[] grown = new Action<T>[current.Length + 1];
            current.CopyTo(grown, 0);
            grown[current.Length] = onNext;
            observers = grown;
            onNext(value);
        }
    }
}
