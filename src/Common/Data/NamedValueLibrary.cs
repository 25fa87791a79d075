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
        private List<NamedValue> values = new List<NamedValue>();

        /// <summary>
        /// Adds the value, replacing one of the same name.
        /// </summary>
        public void Add(NamedValue value)
        {
            values.Remove(Get(value.Name));
            values.Add(value);
        }

        /// <summary>
        /// The value with the name, or null when there is none.
        /// </summary>
        public NamedValue Get(string name)
        {
            return values.Find(each => each.Name == name);
        }
    }
}
