/*
 * Builds a ClientParts container over the Infrastructure service types and every module class, and
 * adds a MefModuleManager over an empty ModuleCatalog. The tests check that composition creates
 * each exported service and each module together with its imports. The first test counts and
 * resolves the export contracts of ClientParts.ScreenServices and Services. The second matches
 * module export names against class names, and the third runs the module manager to see which
 * modules start. StandInServer is reset before and after each test, so no answers carry over
 * between tests.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.MefExtensions.Modularity;
using Microsoft.Practices.Prism.Modularity;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Modules;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Modules.Administration;
using SyvaVan.Client.Modules.Authorisation;
using SyvaVan.Client.Modules.Autoclave;
using SyvaVan.Client.Modules.Booking;
using SyvaVan.Client.Modules.BookingsManagement;
using SyvaVan.Client.Modules.Compliance;
using SyvaVan.Client.Modules.CrossModule;
using SyvaVan.Client.Modules.Despatch;
using SyvaVan.Client.Modules.Help;
using SyvaVan.Client.Modules.IAP;
using SyvaVan.Client.Modules.ImagesDocumentsManagement;
using SyvaVan.Client.Modules.InventoryManagement;
using SyvaVan.Client.Modules.LoanKit;
using SyvaVan.Client.Modules.LocateRecord;
using SyvaVan.Client.Modules.Printing;
using SyvaVan.Client.Modules.Reporting;
using SyvaVan.Client.Modules.SettingsManagement;
using SyvaVan.Client.Modules.Stock;
using SyvaVan.Client.Modules.StockManagement;
using SyvaVan.Client.Modules.StockModuleManagement;
using SyvaVan.Client.Modules.StorageCabinet;
using SyvaVan.Client.Modules.Theatre;
using SyvaVan.Client.Modules.TheatreManagement;
using SyvaVan.Client.Modules.Transfer;
using SyvaVan.Client.Modules.Transport;
using SyvaVan.Client.Modules.UserManagement;
using SyvaVan.Client.Modules.ViewManagement;
using SyvaVan.Client.Modules.WashRoom;
using SyvaVan.Client.Modules.WorkstationManagement;
using SyvaVan.Tests.Infrastructure;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.Client
{
    /// <summary>
    /// The parts of Bootstrapper.ConfigureAggregateCatalog that load under Mono, in a TypeCatalog:
    /// Infrastructure's services (not the two WCF clients, which need the server's endpoints) and
    /// every module class, with the event aggregator, region manager and module manager the
    /// MefBootstrapper exports.
    /// </summary>
    public sealed class BootstrapperCompositionTests : IDisposable
    {
        /// <summary>
        /// Changing this list changes the count of export contracts, which the first test expects
        /// to be 15 together with ScreenServices.
        /// </summary>
        private static readonly Type[] Services =
        {
            typeof(LookupsDataService), typeof(SyncLookupsDataService), typeof(DialogService), typeof(MediaUploader),
            typeof(BackgroundProcessService), typeof(BarcodeService), typeof(DelegateCommandService), typeof(PackAlertService)
        };

        /// <summary>
        /// There are 30 module types. The export names must equal these class names, and the
        /// catalog is expected to hold 30 modules after Run.
        /// </summary>
        private static readonly Type[] Modules =
        {
            typeof(AuthorisationModule), typeof(ReportingModule), typeof(AdministrationModule), typeof(DespatchModule),
            typeof(IAPModule), typeof(WashRoomModule), typeof(TheatreModule), typeof(TransferModule), typeof(AutoclaveModule),
            typeof(ComplianceModule), typeof(StockModule), typeof(TransportModule), typeof(BookingModule), typeof(LoanKitModule),
            typeof(StorageCabinetModule), typeof(InventoryManagementModule), typeof(StockManagementModule),
            typeof(UserManagementModule), typeof(SettingsManagementModule), typeof(ImagesDocumentsManagementModule),
            typeof(ViewManagementModule), typeof(TheatreManagementModule), typeof(StockModuleManagementModule),
            typeof(HelpModule), typeof(WorkstationManagementModule), typeof(BookingsManagementModule),
            typeof(LocateRecordModule), typeof(LockUnLockPackModule), typeof(CrossModule), typeof(Printing)
        };

        private readonly ClientParts _parts;
        /// <summary>
        /// Starts empty, and MefModuleManager fills it from the module exports when Run is called.
        /// </summary>
        private readonly ModuleCatalog _moduleCatalog = new ModuleCatalog();

        public BootstrapperCompositionTests()
        {
            StandInServer.Reset();
            // MainMenuRegion is among the regions so that the third test can check that no menu
            // view was added to it.
            _parts = new ClientParts(Services.Concat(Modules).ToArray(), "MainMenuRegion", "LoginBarRegion", "PopupRegion", "MainRegion");
            // The module manager is composed as an exported value because neither list holds one.
            // It shares this container and catalog and logs to TextWriter.Null.
            _parts.Container.ComposeExportedValue<IModuleManager>(new MefModuleManager(_parts.Container, _moduleCatalog, new TextLogger(TextWriter.Null)));
        }

        public void Dispose()
        {
            StandInServer.Reset();
        }

        [Fact]
        public void EveryServiceContractIsCreatedWithItsImports()
        {
            var contracts = ClientParts.ScreenServices.Concat(Services)
                .SelectMany(t => t.GetCustomAttributes(typeof(ExportAttribute), false).Cast<ExportAttribute>())
                .Select(e => e.ContractType)
                .ToList();

            Assert.Equal(15, contracts.Count);
            // Single fails if a contract has no export or more than one, so each contract must
            // resolve to exactly one created instance.
            Assert.All(contracts, c => Assert.NotNull(_parts.Container.GetExports(c, null, null).Single().Value));
        }

        [Fact]
        public void EveryModuleIsExportedUnderItsNameAndCreatedWithItsImports()
        {
            var exports = _parts.Container.GetExports<IModule, IModuleExport>().ToList();

            // Both sides are sorted, so export order does not matter, but any module exported
            // under a name other than its class name fails.
            Assert.Equal(Modules.Select(m => m.Name).OrderBy(n => n), exports.Select(e => e.Metadata.ModuleName).OrderBy(n => n));
            Assert.All(exports, e =>
            {
                var module = Assert.IsAssignableFrom<Module>(e.Value);
                Assert.NotNull(module.EventAggregator);
                Assert.NotNull(module.RegionManager);
                // Only modules that derive from LoginDependantModule need their
                // AuthorizationService imported.
                Assert.True(!(module is LoginDependantModule) || ((LoginDependantModule)module).AuthorizationService != null);
            });
        }

        [Fact]
        public void TheModuleManagerStartsOnlyTheStartupModulesAndWithoutALoginNoMenuItemIsShown()
        {
            var started = new List<string>();
            var moduleManager = _parts.Get<IModuleManager>();
            moduleManager.LoadModuleCompleted += (s, e) => started.Add(e.ModuleInfo.ModuleName);

            moduleManager.Run();
            // LoadModuleMenuEvent is published with no login, so no menu view may appear.
            _parts.Events.GetEvent<LoadModuleMenuEvent>().Publish(null);

            var startup = _parts.Container.GetExports<IModule, IModuleExport>()
                .Where(e => e.Metadata.InitializationMode == InitializationMode.WhenAvailable)
                .Select(e => e.Metadata.ModuleName);
            // Exactly the modules marked WhenAvailable are loaded by Run, which includes
            // TheatreModule and leaves out CrossModule.
            Assert.Equal(startup.OrderBy(n => n), started.OrderBy(n => n));
            Assert.Contains("TheatreModule", started);
            Assert.DoesNotContain("CrossModule", started);
            Assert.Equal(30, _moduleCatalog.Modules.Count());
            Assert.Empty(_parts.ViewsIn("MainMenuRegion"));
        }
    }
}
