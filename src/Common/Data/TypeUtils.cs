using System;
using System.Reflection;

namespace Common
{
    /// <summary>
    /// Finds classes and their constructors by reflection.
    /// </summary>
    public static class TypeUtils
    {
        /// <summary>
        /// The arguments of a parameterless constructor call.
        /// </summary>
        public static readonly object[] EMPTY_PARAMETERS = new object[0];

        /// <summary>
        /// The class with the full name in any loaded assembly, or null when there is none.
        /// </summary>
        public static Type GetType(string className)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type type = assembly.GetType(className);
                if (type != null)
                {
                    return type;
                }
            }
            return null;
        }

        /// <summary>
        /// The parameterless constructor of the type, public or not; asserts that it exists.
        /// </summary>
        public static ConstructorInfo ResolveEmptyConstructor(Type type)
        {
            ConstructorInfo constructor = type.GetConstructor(
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            Assertion.AssertNotNull(constructor, "Parameterless constructor of " + type.FullName);
            return constructor;
        }
    }
}
