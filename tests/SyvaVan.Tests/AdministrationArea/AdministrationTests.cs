/*
 * Builds a ScreenKit from the administration menu parts and drives the ribbon tabs that
 * IAdministrationMenuService returns, checking their order, labels and control groups and the
 * commands behind the entries. The constructor adds to the kit's MEF container an
 * IInventoryController whose every member call is answered by the InventoryCommands interceptor,
 * so tests can compare ribbon commands by reference with the entries in _inventoryCommands. Ribbon
 * fetches the tabs, and Entry finds one control by tab header and label. Tests execute commands,
 * then read each recording view's NavigatedTo list, the kit's Notices and its OperatorScans.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Castle.DynamicProxy;
using Microsoft.Practices.Prism.Commands;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels.Ribbon;
using SyvaVan.Client.Modules.Administration.Services;
using SyvaVan.Client.Modules.Administration.ViewModels;
using SyvaVan.Client.Modules.CrossModule.ViewModels;
using SyvaVan.Client.Modules.InventoryManagement.Controllers;
using SyvaVan.Common.Enums;
using SyvaVan.Tests.Transfer;
using SyvaVanServer;
using Xunit;
using AdminMenuItem = SyvaVan.Client.Modules.Administration.ViewModels.MenuItemViewModel;

namespace SyvaVan.Tests.AdministrationArea
{
    /// <summary>
    /// The Administration area: its menu entry and its ribbon, the menu service's tabs that
    /// AdministrationViewModel shows as MenuData, with the screens they open, composed by MEF from
    /// the real parts with the server stand-in. There is no login, so no module is licensed and no
    /// operator is scanned. AdministrationViewModel itself (its Create Filter highlight uses WPF
    /// brushes) does not load under Mono.
    /// </summary>
    public sealed class AdministrationTests : IDisposable
    {
        /// <summary>
        /// The kit is built from these part types and the two named regions; xUnit creates a new
        /// test class instance for each test, so every test gets a fresh kit, which Dispose
        /// releases.
        /// </summary>
        private readonly ScreenKit _kit = new ScreenKit(new[]
        {
            typeof(AdminMenuItem), typeof(AdministrationMenuService), typeof(DelegateCommandService), typeof(CommonViewModel),
            typeof(LookupsDataService), typeof(SyncLookupsDataService)
        }, "MainRegion", "PopupRegion");

        /// <summary>
        /// The inventory module's commands the ribbon offers. Its view model sets WPF converters up
        /// in its constructor, so the controller is stood in for by one command per member.
        /// </summary>
        private readonly Dictionary<string, ICommand> _inventoryCommands = new Dictionary<string, ICommand>();

        public AdministrationTests()
        {
            // CreateInterfaceProxyWithoutTarget puts no implementation behind the interface, so
            // every getter and method of IInventoryController reaches Intercept;
            // ComposeExportedValue registers that proxy as the container's export for the
            // interface.
            _kit.Parts.Container.ComposeExportedValue(new ProxyGenerator().CreateInterfaceProxyWithoutTarget<IInventoryController>(new InventoryCommands(_inventoryCommands)));
        }

        public void Dispose()
        {
            _kit.Dispose();
        }

        private IList<TabViewModel> Ribbon()
        {
            // Tabs come straight from GetAvailableTabs with no login, so they are the unlicensed
            // set the tests below expect.
            return _kit.Parts.Get<IAdministrationMenuService>().GetAvailableTabs();
        }

        private static ControlViewModel Entry(IList<TabViewModel> ribbon, string tab, string label)
        {
            var controls = ribbon.Single(t => t.Header == tab).Controls;
            // Searches the tab's direct controls plus the children of each MenuButtonViewModel
            // among them, so an entry nested one menu button deep is found and deeper ones are
            // not; Single throws when no tab or control matches or a label occurs twice, so a
            // renamed or duplicated entry fails the test here.
            return controls.Concat(controls.OfType<MenuButtonViewModel>().SelectMany(m => m.ControlViewModelCollection)).Single(c => c.Label == label);
        }

        [Fact]
        public void WithoutTheAdministrationLicenceTheMenuDoesNotOpenTheArea()
        {
            var area = _kit.Parts.AddView("AdministrationView");

            _kit.Parts.Get<IMenuItemViewModel>().ShowAdministrationAreaCommand.Execute(null);

            // The licence check stops the command, so the area view is never navigated to and only
            // the one notice is posted.
            Assert.Empty(area.NavigatedTo);
            Assert.Empty(_kit.OperatorScans);
            Assert.Equal("Module Not Licensed", _kit.Notices.Single().Title);
        }

        [Fact]
        public void AnUnlicensedSiteGetsNoModuleMenusNorBookingsTabAndNoAdminOnlyEntries()
        {
            var area = Ribbon();

            // Header order is compared exactly, so adding, removing or reordering a tab breaks
            // this assertion.
            Assert.Equal(
                new[] { "Settings Management", "View Management", "User Management", "Inventory Management", "Inventory Content Management", "Media Library Management", "Search", "File Data", "Support" },
                area.Select(t => t.Header));
            // Inventory Management is the one tab marked selected, even though Settings Management
            // comes first.
            Assert.Equal("Inventory Management", area.Single(t => t.IsSelected).Header);
            // area[0] is Settings Management by the order checked above; area[1] and area[2] below
            // rely on that same order.
            var settings = area[0].Controls.Select(c => c.Label).ToArray();
            Assert.Equal(new[] { "Local Settings", "Settings", "Print Settings", "Label Type Settings", "List Definition", "Required Fields", "Transfer Points", "Non Conform Reason", "Suppliers", "Repair and Service Locations", "Theatre Stock Grouping", "GTIN Assign" }, settings);
            // View Management is checked by its control groups rather than by its controls.
            Assert.Equal(new[] { "Search", "Details", "Actions", "Summary" }, area[1].ControlGroups.Select(g => g.Header));
            Assert.Equal(new[] { "Login Management", "Operator Management", "Role Management", "Login Administration" }, area[2].Controls.Select(c => c.Label));
        }

        [Fact]
        public void SupportEntriesOpenTheirScreensInThePopupRegion()
        {
            var about = _kit.Parts.AddView("HelpAboutView");
            var assistance = _kit.Parts.AddView("RemoteAssistanceView");
            // The views are added before the entries run, so each navigation has a registered
            // target that records it.
            var area = Ribbon();

            Entry(area, "Support", "About").Command.Execute(null);
            Entry(area, "Support", "Remote Assistance").Command.Execute(null);

            // Each entry navigated once to its own view, and the empty Notices shows neither was
            // refused.
            Assert.Single(about.NavigatedTo);
            Assert.Single(assistance.NavigatedTo);
            Assert.Empty(_kit.Notices);
        }

        [Fact]
        public void AViewEntryIsDeniedWithoutTheOperatorsPermissionAndAPermissionOfNoneNeedsNoOperator()
        {
            // One recording view per target, keyed by view name, so the Assert.All below can check
            // that none was navigated to.
            var views = new[] { "WorkstationSettingsAddEditView", "GeneralSettingsEditView", "StockManagementView", "PackItemHeaderManagementView", "NonConformanceActionManagementView" }
                .ToDictionary(v => v, v => _kit.Parts.AddView(v));
            var area = Ribbon();

            // With no operator scanned, each of these five entries posts Access Denied instead of
            // navigating, which gives the count of 5 below.
            Entry(area, "Settings Management", "Local Settings").Command.Execute(null);
            Entry(area, "Settings Management", "Settings").Command.Execute(null);
            Entry(area, "Inventory Management", "Stock").Command.Execute(null);
            Entry(area, "Inventory Content Management", "Manage Headers").Command.Execute(null);
            Entry(area, "View Management", "Non Conform Action").Command.Execute(null);

            Assert.All(views.Values, v => Assert.Empty(v.NavigatedTo));
            Assert.Equal(5, _kit.Notices.Count(n => n.Title == "Access Denied"));
            Assert.Empty(_kit.OperatorScans);

            // The system admin entries (Workstation Management among them) carry PermissionEnum.None:
            // their command opens the screen with no operator.
            bool? allowed = null;
            // The lambda records the flag the service passes to its action, so allowed stays null
            // if the action never runs and true shows the check passed with no operator.
            _kit.Parts.Get<IDelegateCommandService>().CreateDelegateCommand(a => allowed = a, null, PermissionEnum.None, false).Execute();
            Assert.True(allowed);
        }

        [Fact]
        public void InventoryAndSharedEntriesRunTheCommandsOfTheirModules()
        {
            var area = Ribbon();
            var common = _kit.Parts.Get<ICommonViewModel>();

            // Assert.Same compares by reference, so the ribbon must hand out the very ICommand the
            // proxy returned; property getters reach the interceptor under their accessor names,
            // hence the get_ prefix.
            Assert.All(area.SelectMany(t => t.Controls).Where(c => c.Label == "Create Filter"), c => Assert.Same(_inventoryCommands["get_FilterInventoryCommand"], c.Command));
            // Assert.All passes on an empty set, so this count of six proves the Create Filter
            // entries exist at all.
            Assert.Equal(6, area.SelectMany(t => t.Controls).Count(c => c.Label == "Create Filter"));
            Assert.Same(_inventoryCommands["get_ImportCSVPackCommand"], Entry(area, "File Data", "Load CSV File").Command);
            Assert.Same(_inventoryCommands["get_AddMultiNonConformanceCommand"], Entry(area, "Inventory Management", "Multiple Items").Command);
            // The ICommonViewModel taken from the container is compared by reference, so these
            // entries must use its command objects directly.
            Assert.Same(common.ShowHelpCommand, Entry(area, "Support", "Help").Command);
            Assert.Same(common.ListDefinitionCommand, Entry(area, "Settings Management", "List Definition").Command);
            Assert.Same(common.ProductionSummaryCommand, Entry(area, "View Management", "Production Summary").Command);
            Assert.Same(common.TheatreGroupSummaryCommand, Entry(area, "View Management", "Theatre Group Summary").Command);
        }

        /// <summary>
        /// Answers each call on the IInventoryController proxy with an ICommand kept per method
        /// name, so repeated calls to the same member return the same instance that the Assert.Same
        /// checks rely on.
        /// </summary>
        private sealed class InventoryCommands : IInterceptor
        {
            private readonly Dictionary<string, ICommand> _commands;

            public InventoryCommands(Dictionary<string, ICommand> commands)
            {
                _commands = commands;
            }

            public void Intercept(IInvocation invocation)
            {
                // The dictionary is the one the test holds; if the ribbon never called a member,
                // the test's index lookup throws KeyNotFoundException.
                if (!_commands.ContainsKey(invocation.Method.Name))
                {
                    // The first call to a member creates a DelegateCommand that does nothing when
                    // run.
                    _commands[invocation.Method.Name] = new DelegateCommand(() => { });
                }
                invocation.ReturnValue = _commands[invocation.Method.Name];
            }
        }
    }
}
