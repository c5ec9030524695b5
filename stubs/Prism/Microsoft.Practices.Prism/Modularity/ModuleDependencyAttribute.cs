// Replacement for Prism 4.1's Microsoft.Practices.Prism.Modularity.ModuleDependencyAttribute: names a
// module that must be initialized before the one it marks.
using System;

namespace Microsoft.Practices.Prism.Modularity
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class ModuleDependencyAttribute : Attribute
    {
        public ModuleDependencyAttribute(string moduleName)
        {
            this.ModuleName = moduleName;
        }

        public string ModuleName { get; private set; }
    }
}
