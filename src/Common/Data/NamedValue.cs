using System;
using Common.Math;
using UnityEngine;

namespace Common
{
    /// <summary>
    /// A value with a name, as the properties of AI actions, considerations and grant
    /// requirements hold them; NamedValueUtils fills them from stored ClassData variables.
    /// </summary>
    [Serializable]
    public abstract class NamedValue
    {
        [SerializeField]
        private string name;

        /// <summary>
        /// The value's name.
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// A new value of the same type with the same name and value.
        /// </summary>
        public NamedValue Copy()
        {
            return (NamedValue)MemberwiseClone();
        }
    }

    /// <summary>
    /// A named value of type T.
    /// </summary>
    [Serializable]
    public class NamedValue<T> : NamedValue
    {
        [SerializeField]
        private T value;

        /// <summary>
        /// The value.
        /// </summary>
        public T Value
        {
            get { return value; }
            set { this.value = value; }
        }
    }

    /// <summary>A named string.</summary>
    [Serializable]
    public class NamedString : NamedValue<string>
    {
    }

    /// <summary>A named int.</summary>
    [Serializable]
    public class NamedInt : NamedValue<int>
    {
    }

    /// <summary>A named float.</summary>
    [Serializable]
    public class NamedFloat : NamedValue<float>
    {
    }

    /// <summary>A named bool.</summary>
    [Serializable]
    public class NamedBool : NamedValue<bool>
    {
    }

    /// <summary>A named Vector3.</summary>
    [Serializable]
    public class NamedVector3 : NamedValue<Vector3>
    {
    }

    /// <summary>A named IntVector2.</summary>
    [Serializable]
    public class NamedIntVector2 : NamedValue<IntVector2>
    {
    }
}
