using System;

namespace Common
{
    /// <summary>
    /// Puts a class (action, resolver, consideration, requirement) under a named category for
    /// editors and browsers. Metadata only.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class GroupAttribute : Attribute
    {
        public GroupAttribute(string groupName)
        {
            GroupName = groupName;
        }

        public string GroupName { get; private set; }
    }
}
