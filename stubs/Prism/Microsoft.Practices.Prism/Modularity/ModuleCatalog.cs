// Replacement for Prism 4.1's Microsoft.Practices.Prism.Modularity.ModuleCatalog: the list of the
// application's modules, in the order they were added.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Practices.Prism.Modularity
{
    public class ModuleCatalog : IModuleCatalog
    {
        private readonly List<ModuleInfo> modules = new List<ModuleInfo>();

        public IEnumerable<ModuleInfo> Modules
        {
            get { return this.modules.ToArray(); }
        }

        /// <summary>
        /// Module names are unique; adding a second module of a name throws.
        /// </summary>
        public void AddModule(ModuleInfo moduleInfo)
        {
            if (moduleInfo == null)
            {
                throw new ArgumentNullException("moduleInfo");
            }

            if (this.modules.Any(m => m.ModuleName == moduleInfo.ModuleName))
            {
                throw new InvalidOperationException(string.Format("A module named '{0}' is already in the catalog.", moduleInfo.ModuleName));
            }

            this.modules.Add(moduleInfo);
        }
    }
}
