using System;
using UnityEngine;

namespace Common
{
    /// <summary>
    /// A stored recipe for an object: the full name of its class and the values of its named
    /// properties, each stored under the property's name.
    /// </summary>
    [Serializable]
    public class ClassData
    {
        [SerializeField]
        private string className;

        [SerializeField]
        private NamedValueLibrary variables = new NamedValueLibrary();

        /// <summary>
        /// Creates an empty recipe.
        /// </summary>
        public ClassData()
        {
        }

        /// <summary>
        /// Creates a recipe for the class with the values of its named properties.
        /// </summary>
        public ClassData(string className, params NamedValue[] variables)
        {
            this.className = className;
            foreach (NamedValue each in variables)
            {
                this.variables.Add(each);
            }
        }

        /// <summary>
        /// The full name of the class, as TypeUtils.GetType reads it.
        /// </summary>
        public string ClassName
        {
            get { return className; }
        }

        /// <summary>
        /// The stored property values.
        /// </summary>
        public NamedValueLibrary Variables
        {
            get { return variables; }
        }
    }
}
