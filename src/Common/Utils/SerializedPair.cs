using System;
using UnityEngine;

namespace Common.Utils
{
    /// <summary>
    /// A serializable pair of values.
    /// </summary>
    [Serializable]
    public class SerializedPair<A, B>
    {
        [SerializeField]
        private A first;

        [SerializeField]
        private B second;

        /// <summary>
        /// The first value.
        /// </summary>
        public A First
        {
            get { return first; }
            set { first = value; }
        }

        /// <summary>
        /// The second value.
        /// </summary>
        public B Second
        {
            get { return second; }
            set { second = value; }
        }
    }
}
