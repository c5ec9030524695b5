using System;

namespace Microsoft.VisualStudio.Editors.SettingsDesigner
{
    /// <summary>
    /// Stands in for the Visual Studio settings designer's attribute that names the settings
    /// group of a generated Settings class; it only records the name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class SettingsGroupNameAttribute : Attribute
    {
        public SettingsGroupNameAttribute(string groupName)
        {
            GroupName = groupName;
        }

        public string GroupName { get; private set; }
    }
}
