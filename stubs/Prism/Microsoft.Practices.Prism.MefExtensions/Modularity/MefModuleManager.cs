// Replacement for Prism 4.1's Microsoft.Practices.Prism.MefExtensions.Modularity.MefModuleManager (with
// the module initializer it uses): finds the modules exported with ModuleExport in the container,
// enters them in the module catalog and initializes them.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Modularity;

namespace Microsoft.Practices.Prism.MefExtensions.Modularity
{
    public class MefModuleManager : IModuleManager
    {
        private readonly CompositionContainer container;
        private readonly IModuleCatalog moduleCatalog;
        private readonly ILoggerFacade logger;
        private readonly HashSet<string> initializedModules = new HashSet<string>();
        private Dictionary<string, Lazy<IModule, IModuleExport>> moduleExports;

        public MefModuleManager(CompositionContainer container, IModuleCatalog moduleCatalog, ILoggerFacade logger)
        {
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }

            if (moduleCatalog == null)
            {
                throw new ArgumentNullException("moduleCatalog");
            }

            this.container = container;
            this.moduleCatalog = moduleCatalog;
            this.logger = logger;
        }

        public event EventHandler<LoadModuleCompletedEventArgs> LoadModuleCompleted;

        /// <summary>
        /// Enters each exported module missing from the catalog, then initializes, in catalog
        /// order, every module whose mode is WhenAvailable.
        /// </summary>
        public void Run()
        {
            foreach (var export in this.GetModuleExports().Values)
            {
                if (!this.moduleCatalog.Modules.Any(m => m.ModuleName == export.Metadata.ModuleName))
                {
                    this.moduleCatalog.AddModule(new ModuleInfo(export.Metadata.ModuleName, export.Metadata.ModuleType.AssemblyQualifiedName)
                    {
                        InitializationMode = export.Metadata.InitializationMode
                    });
                }
            }

            foreach (var moduleInfo in this.moduleCatalog.Modules.Where(m => m.InitializationMode == InitializationMode.WhenAvailable))
            {
                this.Initialize(moduleInfo);
            }
        }

        /// <summary>
        /// Initializes the named catalog module unless it already is; throws when the catalog has
        /// no module of that name.
        /// </summary>
        public void LoadModule(string moduleName)
        {
            var moduleInfo = this.moduleCatalog.Modules.FirstOrDefault(m => m.ModuleName == moduleName);
            if (moduleInfo == null)
            {
                throw new InvalidOperationException(string.Format("The module catalog has no module named '{0}'.", moduleName));
            }

            this.Initialize(moduleInfo);
        }

        /// <summary>
        /// Modules named by the module's ModuleDependency attributes are loaded first. The module
        /// instance is the container's export. LoadModuleCompleted follows each initialization.
        /// </summary>
        private void Initialize(ModuleInfo moduleInfo)
        {
            if (!this.initializedModules.Add(moduleInfo.ModuleName))
            {
                return;
            }

            Lazy<IModule, IModuleExport> export;
            if (!this.GetModuleExports().TryGetValue(moduleInfo.ModuleName, out export))
            {
                throw new InvalidOperationException(string.Format("No module named '{0}' is exported with ModuleExport.", moduleInfo.ModuleName));
            }

            foreach (ModuleDependencyAttribute dependency in export.Metadata.ModuleType.GetCustomAttributes(typeof(ModuleDependencyAttribute), true))
            {
                this.LoadModule(dependency.ModuleName);
            }

            var module = export.Value;
            if (this.logger != null)
            {
                this.logger.Log(string.Format("Initializing module {0}", moduleInfo.ModuleName), Category.Debug, Priority.Low);
            }

            module.Initialize();

            var handler = this.LoadModuleCompleted;
            if (handler != null)
            {
                handler(this, new LoadModuleCompletedEventArgs(moduleInfo));
            }
        }

        private Dictionary<string, Lazy<IModule, IModuleExport>> GetModuleExports()
        {
            if (this.moduleExports == null)
            {
                this.moduleExports = new Dictionary<string, Lazy<IModule, IModuleExport>>();
                foreach (var export in this.container.GetExports<IModule, IModuleExport>())
                {
                    this.moduleExports[export.Metadata.ModuleName] = export;
                }
            }

            return this.moduleExports;
        }
    }
}
