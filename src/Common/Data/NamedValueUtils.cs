using System;
using System.Reflection;

namespace Common
{
    /// <summary>
    /// Fills the named-value properties of a newly built object.
    /// </summary>
    public static class NamedValueUtils
    {
        /// <summary>
        /// Sets every writable public property of the type whose type is a NamedValue: to the
        /// shared value in the parent library named as the value stored under the property's name
        /// (or as the property, when none is stored) when it holds one of that type, so objects
        /// built from one library read and write the same value; else to a copy of the stored
        /// value, else to a new value named after the property. The parent library may be null.
        /// </summary>
        public static void InjectNamedProperties(NamedValueLibrary parentLibrary, NamedValueLibrary variables, Type type, object instance)
        {
            foreach (PropertyInfo property in type.GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                if (!property.CanWrite || !typeof(NamedValue).IsAssignableFrom(property.PropertyType))
                {
                    continue;
                }

                NamedValue stored = variables == null ? null : variables.Get(property.Name);
                NamedValue shared = parentLibrary == null ? null : parentLibrary.Get(stored == null ? property.Name : stored.Name);
                NamedValue value;
                if (shared != null && property.PropertyType.IsInstanceOfType(shared))
                {
                    value = shared;
                }
                else if (stored != null)
                {
                    value = stored.Copy();
                }
                else
                {
                    value = (NamedValue)Activator.CreateInstance(property.PropertyType);
                    value.Name = property.Name;
                }
                property.SetValue(instance, value);
            }
        }
    }
}
