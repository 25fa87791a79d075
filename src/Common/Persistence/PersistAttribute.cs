using System;

/// <summary>
/// Marks a public property with getter and setter to be saved by InstanceWriter and restored by
/// InstanceLoader. The optional argument is the value set on load when the saved element has no
/// such attribute; without it a missing attribute leaves the property unchanged.
/// </summary>
[AttributeUsage(AttributeTargets.Property, Inherited = true)]
public class PersistAttribute : Attribute
{
    public PersistAttribute()
    {
    }

    public PersistAttribute(object defaultValue)
    {
        DefaultValue = defaultValue;
        HasDefaultValue = true;
    }

    public object DefaultValue { get; private set; }

    public bool HasDefaultValue { get; private set; }
}
