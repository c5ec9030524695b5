// Replacement for Prism 4.1's Microsoft.Practices.Prism.MefExtensions.MefBootstrapper (with the
// Bootstrapper base it derives from in Prism): the start-up sequence of a MEF composed application.
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Windows;
using CommonServiceLocator;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.MefExtensions.Modularity;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;

namespace Microsoft.Practices.Prism.MefExtensions
{
    public abstract class MefBootstrapper
    {
        private bool useDefaultConfiguration;

        protected ILoggerFacade Logger { get; set; }

        protected IModuleCatalog ModuleCatalog { get; set; }

        protected DependencyObject Shell { get; set; }

        protected AggregateCatalog AggregateCatalog { get; set; }

        protected CompositionContainer Container { get; set; }

        public void Run()
        {
            this.Run(true);
        }

        /// <summary>
        /// Logger, module catalog, MEF catalog, container (with the bootstrapper's services and,
        /// by default, the event aggregator, region manager and module manager), service locator,
        /// shell (given the region manager, then initialized), then the modules.
        /// </summary>
        public virtual void Run(bool runWithDefaultConfiguration)
        {
            this.useDefaultConfiguration = runWithDefaultConfiguration;

            // A null logger fails on the next line with a NullReferenceException in this stub,
            // where Prism checks the created logger and throws an InvalidOperationException.
            this.Logger = this.CreateLogger();
            this.Logger.Log("Logger was created successfully", Category.Debug, Priority.Low);

            this.Logger.Log("Creating module catalog", Category.Debug, Priority.Low);
            this.ModuleCatalog = this.CreateModuleCatalog();
            this.Logger.Log("Configuring module catalog", Category.Debug, Priority.Low);
            this.ConfigureModuleCatalog();

            this.Logger.Log("Creating catalog for MEF", Category.Debug, Priority.Low);
            this.AggregateCatalog = this.CreateAggregateCatalog();
            this.Logger.Log("Configuring catalog for MEF", Category.Debug, Priority.Low);
            this.ConfigureAggregateCatalog();

            this.Logger.Log("Creating MEF container", Category.Debug, Priority.Low);
            this.Container = this.CreateContainer();
            this.Logger.Log("Configuring MEF container", Category.Debug, Priority.Low);
            this.ConfigureContainer();

            this.Logger.Log("Configuring ServiceLocator singleton", Category.Debug, Priority.Low);
            this.ConfigureServiceLocator();

            // Prism configures region adapter mappings, default region behaviors and framework
            // exception types before it creates the shell, and this stub does none of these.
            this.Logger.Log("Creating shell", Category.Debug, Priority.Low);
            this.Shell = this.CreateShell();
            if (this.Shell != null)
            {
                this.Logger.Log("Setting the RegionManager", Category.Debug, Priority.Low);
                RegionManager.SetRegionManager(this.Shell, this.Container.GetExportedValue<IRegionManager>());
                RegionManager.UpdateRegions();
                this.Logger.Log("Initializing shell", Category.Debug, Priority.Low);
                this.InitializeShell();
            }

            this.Logger.Log("Initializing modules", Category.Debug, Priority.Low);
            // This stub always initializes modules, so GetExportedValue throws when no
            // IModuleManager is exported (for example after Run(false)), where Prism skips this
            // step when no module manager is present.
            this.InitializeModules();

            this.Logger.Log("Bootstrapper sequence completed", Category.Debug, Priority.Low);
        }

        protected virtual ILoggerFacade CreateLogger()
        {
            return new TextLogger();
        }

        protected virtual IModuleCatalog CreateModuleCatalog()
        {
            return new ModuleCatalog();
        }

        protected virtual void ConfigureModuleCatalog()
        {
        }

        protected virtual AggregateCatalog CreateAggregateCatalog()
        {
            return new AggregateCatalog();
        }

        /// <summary>
        /// Adds the catalogs whose parts (views, view models, services, modules) the application
        /// is composed of.
        /// </summary>
        protected virtual void ConfigureAggregateCatalog()
        {
        }

        protected virtual CompositionContainer CreateContainer()
        {
            return new CompositionContainer(this.AggregateCatalog);
        }

        /// <summary>
        /// Exports the logger, module catalog, service locator and aggregate catalog, and with the
        /// default configuration one event aggregator, region manager and module manager.
        /// </summary>
        protected virtual void ConfigureContainer()
        {
            this.Container.ComposeExportedValue<ILoggerFacade>(this.Logger);
            this.Container.ComposeExportedValue<IModuleCatalog>(this.ModuleCatalog);
            this.Container.ComposeExportedValue<IServiceLocator>(new MefServiceLocatorAdapter(this.Container));
            this.Container.ComposeExportedValue<AggregateCatalog>(this.AggregateCatalog);

            if (this.useDefaultConfiguration)
            {
                this.Container.ComposeExportedValue<IEventAggregator>(new EventAggregator());
                this.Container.ComposeExportedValue<IRegionManager>(new RegionManager());
                this.Container.ComposeExportedValue<IModuleManager>(new MefModuleManager(this.Container, this.ModuleCatalog, this.Logger));
            }
        }

        protected virtual void ConfigureServiceLocator()
        {
            var serviceLocator = this.Container.GetExportedValue<IServiceLocator>();
            Microsoft.Practices.ServiceLocation.ServiceLocator.SetLocatorProvider(() => serviceLocator);
        }

        protected abstract DependencyObject CreateShell();

        protected virtual void InitializeShell()
        {
        }

        protected virtual void InitializeModules()
        {
            this.Container.GetExportedValue<IModuleManager>().Run();
        }
    }
}
