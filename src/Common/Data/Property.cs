/*
 * Holds a string key and value that Unity serializes as a pair; once built, only the value can be
 * changed, because the key has no setter.
 */
using System;
using UnityEngine;

namespace Common
{
    /// <summary>
    /// A serializable string key and value pair.
    /// </summary>
    [Serializable]
    public class Property
    {
        [SerializeField]
        private string key;

        [SerializeField]
        private string value;

        public Property()
        {
        }

        public Property(string key, string value)
        {
            this.key = key;
            this.value = value;
        }

        public string Key
        {
            get { return key; }
        }

        public string Value
        {
            get { return value; }
            set { this.value = value; }
        }
    }
}
