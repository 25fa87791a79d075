// Stands in for the engine's inspector and component attributes (SerializeField, RequireComponent, Tooltip, ...).
using System;

namespace UnityEngine
{
    /// <summary>Marks a non-public field as serialized (inspector value, copied by Instantiate, written by JsonUtility).</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    /// <summary>Hides a serialized field in the inspector.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    /// <summary>Base of the attributes that change how a field is drawn in the inspector.</summary>
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public abstract class PropertyAttribute : Attribute
    {
    }

    /// <summary>An inspector tooltip.</summary>
    public class TooltipAttribute : PropertyAttribute
    {
        /// <summary>The tooltip text.</summary>
        public readonly string tooltip;

        /// <summary>Creates the attribute.</summary>
        public TooltipAttribute(string tooltip)
        {
            this.tooltip = tooltip;
        }
    }

    /// <summary>Limits a number field to min..max in the inspector.</summary>
    public sealed class RangeAttribute : PropertyAttribute
    {
        /// <summary>Lower limit.</summary>
        public readonly float min;
        /// <summary>Upper limit.</summary>
        public readonly float max;

        /// <summary>Creates the attribute.</summary>
        public RangeAttribute(float min, float max)
        {
            this.min = min;
            this.max = max;
        }
    }

    /// <summary>Names the component types a component needs on its GameObject.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>The required type.</summary>
        public Type m_Type0;

        /// <summary>Creates the attribute.</summary>
        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }

    /// <summary>Lists a ScriptableObject type in the editor's create menu.</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        /// <summary>Menu path.</summary>
        public string menuName { get; set; }
        /// <summary>Default file name.</summary>
        public string fileName { get; set; }
        /// <summary>Menu position.</summary>
        public int order { get; set; }
    }
}

namespace UnityEngine.Assertions
{
    // The game imports this namespace but uses nothing from it; a namespace with no type is not
    // written into the built library, so one type keeps it there.
    internal static class Placeholder
    {
    }
}
