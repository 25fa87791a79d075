using System;
using System.Collections.Generic;
using UnityEngine;

namespace Common
{
    /// <summary>
    /// A set of named values found by name: the stored variables of a ClassData, or the shared
    /// variables of an AI domain.
    /// </summary>
    [Serializable]
    public class NamedValueLibrary
    {
        [SerializeField]
        private List<string> keys = new List<string>();

        [SerializeField]
        private List<NamedValue> values = new List<NamedValue>();

        /// <summary>
        /// Adds the value under its own name, replacing one of the same name.
        /// </summary>
        public void Add(NamedValue value)
        {
            Add(value.Name, value);
        }

        /// <summary>
        /// Adds the value under the key (a property's name), replacing one with the same key. A
        /// value named otherwise than its key stands for the shared variable of that name.
        /// </summary>
        public void Add(string key, NamedValue value)
        {
            int index = keys.IndexOf(key);
            if (index >= 0)
            {
                keys.RemoveAt(index);
                values.RemoveAt(index);
            }
            keys.Add(key);
            values.Add(value);
        }

        /// <summary>
        /// The value with the key, or null when there is none.
        /// </summary>
        public NamedValue Get(string key)
        {
            int index = keys.IndexOf(key);
            return index < 0 ? null : values[index];
        }
    }
}
