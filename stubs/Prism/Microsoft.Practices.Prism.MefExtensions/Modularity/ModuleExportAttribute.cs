// Replacement for Prism 4.1's Microsoft.Practices.Prism.MefExtensions.Modularity.ModuleExportAttribute
// and IModuleExport: exports a module class to MEF as an IModule, with its name, type and
// initialization mode as export metadata.
using System;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Modularity;

namespace Microsoft.Practices.Prism.MefExtensions.Modularity
{
    /// <summary>
    /// The metadata of a module export.
    /// </summary>
    public interface IModuleExport
    {
        string ModuleName { get; }

        Type ModuleType { get; }

        InitializationMode InitializationMode { get; }
    }

    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ModuleExportAttribute : ExportAttribute, IModuleExport
    {
        /// <summary>
        /// The module is named after its class (e.g. "CrossModule") and is initialized when
        /// available unless InitializationMode says OnDemand.
        /// </summary>
        public ModuleExportAttribute(Type moduleType)
            : base(typeof(IModule))
        {
            if (moduleType == null)
            {
                throw new ArgumentNullException("moduleType");
            }

            this.ModuleName = moduleType.Name;
            this.ModuleType = moduleType;
        }

        public string ModuleName { get; private set; }

        public Type ModuleType { get; private set; }

        public InitializationMode InitializationMode { get; set; }
    }
}
