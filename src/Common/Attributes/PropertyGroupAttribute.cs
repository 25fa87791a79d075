using System;

namespace Common
{
    /// <summary>
    /// Groups properties under one heading in an editor. Metadata only.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class PropertyGroupAttribute : Attribute
    {
        public PropertyGroupAttribute(string groupName)
        {
            GroupName = groupName;
        }

        public string GroupName { get; private set; }
    }
}
