// Replacement for Prism 4.1's Microsoft.Practices.Prism.Modularity.IModuleCatalog.
using System.Collections.Generic;

namespace Microsoft.Practices.Prism.Modularity
{
    /// <summary>
    /// Prism's Initialize and dependency-lookup members are absent here.
    /// </summary>
    public interface IModuleCatalog
    {
        IEnumerable<ModuleInfo> Modules { get; }

        void AddModule(ModuleInfo moduleInfo);
    }
}
