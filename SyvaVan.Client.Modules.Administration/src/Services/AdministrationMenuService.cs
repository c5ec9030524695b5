/*
 * Builds the ribbon tabs for the administration area: each private Get...Tab method creates a
 * TabViewModel, adds control groups and buttons in display order, and binds each button to a
 * command. GetAvailableTabs is the single entry point; it calls the builders in a fixed order and
 * drops any tab a builder declines to produce. Commands come from three sources:
 * CreateAdminCommand for permission-checked views opened by name, the injected inventory
 * controller for item operations, and the imported CommonViewModel for shared actions. Licence and
 * rights flags on AuthorizationService, plus one boolean setting, decide which buttons, menus and
 * tabs appear. These flags are read each time the tabs are built.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using SyvaVan.Client.Infrastructure.Modules;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels.Ribbon;
using SyvaVan.Client.Modules.CrossModule.ViewModels;
using SyvaVan.Client.Modules.InventoryManagement.Controllers;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.Administration.Services
{
    /// <summary>
    /// MEF registers the class under the IAdministrationMenuService contract, so importers of that
    /// interface receive it. The concrete type is not exported by this attribute.
    /// </summary>
    [Export(typeof(IAdministrationMenuService))]
    public class AdministrationMenuService : ModuleMenuService, IAdministrationMenuService
    {
        #region Private Fields

        /// <summary>
        /// Supplies most item-level commands across the tabs. The same command instance, such as
        /// FilterInventoryCommand, is bound to buttons on several tabs, so state kept by that
        /// command is shared between those buttons.
        /// </summary>
        readonly IInventoryController _inventoryController;

        /// <summary>
        /// Read in only one place: the theatre module menu, where a boolean setting decides whether
        /// the Theatre Users item is added.
        /// </summary>
        readonly ISettingsService _settingsService;
        #endregion

        #region Constructors
        /// <summary>
        /// MEF calls this constructor with both dependencies before it sets the [Import] properties
        /// below. The two fields are therefore available to every method, while
        /// AuthorizationService and CommonViewModel are still null while this constructor runs.
        /// </summary>
        [ImportingConstructor]
        public AdministrationMenuService(IInventoryController inventoryController, ISettingsService settingsService)
        {
            _inventoryController = inventoryController;
            _settingsService = settingsService;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Filled by MEF after construction. Nearly every tab builder reads its licence and rights
        /// flags, so GetAvailableTabs must only be called once composition has finished; before
        /// that, dereferencing this property throws.
        /// </summary>
        [Import]
        public IAuthorizationService AuthorizationService { get; set; }

        /// <summary>
        /// Source of the commands that are not opened by view name, such as help, SLA settings,
        /// list definition and the two summary commands. Only the Support, Settings Management and
        /// View Management tabs use it, and all of them are always built, so a null import fails on
        /// every call to GetAvailableTabs.
        /// </summary>
        [Import]
        public ICommonViewModel CommonViewModel { get; set; }
        #endregion

        #region Private Methods

        /// <summary>
        /// Shorthand used by almost every admin button. It forwards the view name, the single
        /// required permission and the optional navigation query to the base CreateDefaultCommand,
        /// with the third argument fixed to false. The Support tab and the booking Module Settings
        /// button call CreateDefaultCommand directly instead, with no permission or with a list of
        /// permissions.
        /// </summary>
        private System.Windows.Input.ICommand CreateAdminCommand(string viewName, PermissionEnum permission, Microsoft.Practices.Prism.UriQuery query = null)
        {
            return CreateDefaultCommand(viewName, permission, false, query);
        }

        /// <summary>
        /// Override of base 
        /// </summary>
        public override string ViewRegionName { get { return "PopupRegion"; } }
        #endregion

        #region Override methods

        /// <summary>
        /// Produces the final tab list in display order. Settings Management is first and Support
        /// is last. Each call builds fresh view models, so licence or setting changes made since
        /// the last call are reflected in the new result.
        /// </summary>
        public override IList<TabViewModel> GetAvailableTabs()
        {
            // The order of this initializer is the order the tabs appear in. Only
            // GetBookingsManagementTab can return null among these builders; the rest always
            // return a tab.
            var list = new List<TabViewModel>
            {
                GetSettingsManagementTab(),
                GetViewManagementTab(),
                GetUserManagementTab(),
                GetInventoryManagementTab(),
                GetInventoryContentManagementTab(),
                GetImagesDocumentsManagementTab(),
                GetBookingsManagementTab(),
                GetSearchTab(),
                GetFileDataManagementTab(),
                GetHelpAboutTab()
            };

            // Removes declined tabs. For example, without the booking module licence the ten
            // entries become nine, and Search moves up directly after Media Library Management.
            return list.Where(x => x != null).ToList();
        }
        #endregion

        #region Private Methods to get Tabs

        /// <summary>
        /// Support tab. It has one group holding three buttons and no licence checks.
        /// </summary>
        TabViewModel GetHelpAboutTab()
        {
            var tab = new TabViewModel
            {
                Header = "Support",
                ControlGroups = {new ControlGroupViewModel("Support", "GroupSearch")}
            };

            // The single-argument CreateDefaultCommand overload is used here, so unlike the admin
            // views no permission is passed for About or Remote Assistance.
            tab.Controls.Add(new ButtonViewModel("About") { Command = CreateDefaultCommand("HelpAboutView") });
            tab.Controls.Add(new ButtonViewModel("Remote Assistance") { Command = CreateDefaultCommand("RemoteAssistanceView") });
            // Help is bound to the shared help command from CommonViewModel rather than to a view
            // opened in the popup region.
            tab.Controls.Add(new ButtonViewModel("Help") { Command = CommonViewModel.ShowHelpCommand });

            return tab;
        }

        /// <summary>
        /// Largest tab. A fixed Settings group comes first, then one entry per licensed module,
        /// then a Definitions group with mostly fixed buttons and two conditional ones. Every
        /// module entry here uses the same rule: shown when that module is licensed or the user has
        /// HasCaldaLiaSysAdminRights.
        /// </summary>
        TabViewModel GetSettingsManagementTab()
        {
            var tab = new TabViewModel
            {
                Header = "Settings Management"
            };

            // Groups and buttons are added in interleaved order: a group, then the buttons listed
            // after it, then the next group. The ribbon receives them in exactly this sequence.
            tab.ControlGroups.Add(new ControlGroupViewModel("Settings", "GroupSettings"));
            // The second constructor argument, where present, differs from the label; buttons with
            // one argument pass only the label.
            tab.Controls.Add(new ButtonViewModel("Local Settings", "LocalWorkstationSettings") { Command = CreateAdminCommand("WorkstationSettingsAddEditView", PermissionEnum.ADMIN_EDIT_WORKSTATIONSETTINGS) });
            tab.Controls.Add(new ButtonViewModel("Settings") { Command = CreateAdminCommand("GeneralSettingsEditView", PermissionEnum.ADMIN_EDIT_SYSTEMSETTINGS) });
            tab.Controls.Add(new ButtonViewModel("Print Settings") { Command = CreateAdminCommand("PrintSettingsEditView", PermissionEnum.ADMIN_EDIT_SYSTEMSETTINGS) });
            tab.Controls.Add(new ButtonViewModel("Label Type Settings", "Settings") { Command = CreateAdminCommand("LabelSettingManagementView", PermissionEnum.ADMIN_EDIT_LABELSETTING) });

            // A system admin sees this menu even when the washroom module is not licensed. The
            // same override applies to every module block down to the loan kit block.
            if (AuthorizationService.IsWashRoomModuleLicenced || AuthorizationService.HasCaldaLiaSysAdminRights)
            {
                var menu = new MenuButtonViewModel("Washer Module", false);
                // Each module menu gets its own new collection. The items are filled in first and
                // then assigned to ControlViewModelCollection in one step.
                var coll = new System.Collections.ObjectModel.ObservableCollection<ControlViewModel>();
                coll.Add(new MenuItemViewModel("Washer Management", "WasherManagement", false) { Command = CreateAdminCommand("WasherManagementView", PermissionEnum.ADMIN_EDIT_WASHERS) });
                coll.Add(new MenuItemViewModel("Cart Management", "WasherCart", false) { Command = CreateAdminCommand("WasherCartManagementView", PermissionEnum.ADMIN_EDIT_WASHERCARTS) });
                coll.Add(new MenuItemViewModel("Module Settings", "WasherModuleSettings", false) { Command = CreateAdminCommand("WashAreaSettingsEditView", PermissionEnum.ADMIN_EDIT_WASHEROPTIONS) });
                // Assigned only after all items are in the collection, so the menu is never
                // attached to the tab with a partly filled list.
                menu.ControlViewModelCollection = coll;
                tab.Controls.Add(menu);
            }
            if (AuthorizationService.IsStorageCabinetModuleLicenced || AuthorizationService.HasCaldaLiaSysAdminRights)
            {
                // This MenuButtonViewModel overload takes a second string before the flag. The
                // washer, despatch and transfer menus use the two-argument form without it.
                var menu = new MenuButtonViewModel("Storage Cabinet Module", "Cabinet", false);
                var coll = new System.Collections.ObjectModel.ObservableCollection<ControlViewModel>();
                coll.Add(new MenuItemViewModel("Cabinet Management", "Cabinet", false) { Command = CreateAdminCommand("StorageCabinetManagementView", PermissionEnum.ADMIN_EDIT_STORAGECABINETS) });
                coll.Add(new MenuItemViewModel("Module Settings", "Cabinet", false) { Command = CreateAdminCommand("StorageCabinetSettingsEditView", PermissionEnum.ADMIN_EDIT_STORAGECABINETOPTIONS) });

                menu.ControlViewModelCollection = coll;
                tab.Controls.Add(menu);
            }
            if (AuthorizationService.IsIAPModuleLicenced || AuthorizationService.HasCaldaLiaSysAdminRights)
            {
                // IAP has only one settings view, so it is added as a plain button rather than a
                // one-item dropdown menu.
                tab.Controls.Add(new ButtonViewModel("IAP Module", "IAPModuleSettings") { Command = CreateAdminCommand("IAPSettingsEditView", PermissionEnum.ADMIN_EDIT_IAPOPTIONS) });
            }

            if (AuthorizationService.IsAutoclaveModuleLicenced || AuthorizationService.HasCaldaLiaSysAdminRights)
            {
                // Autoclave menu, holding three items each opening its own admin view with a
                // separate permission.
                var menu = new MenuButtonViewModel("Autoclave Module", "ActiveAutoclave", false);
                var coll = new System.Collections.ObjectModel.ObservableCollection<ControlViewModel>();
                coll.Add(new MenuItemViewModel("Autoclave Management", "AutoclaveManagement", false) { Command = CreateAdminCommand("AutoclaveManagementView", PermissionEnum.ADMIN_EDIT_AUTOCLAVES) });
                coll.Add(new MenuItemViewModel("Trolley Management", "AutoclaveTrolley", false) { Command = CreateAdminCommand("AutoclaveTrolleyManagementView", PermissionEnum.ADMIN_EDIT_AUTOCAVE_TROLLEYS) });
                coll.Add(new MenuItemViewModel("Module Settings", "AutoclaveManagement", false) { Command = CreateAdminCommand("AutoclaveSettingsEditView", PermissionEnum.ADMIN_EDIT_AUTOCLAVEOPTIONS) });
                menu.ControlViewModelCollection = coll;
                tab.Controls.Add(menu);
            }
            if (AuthorizationService.IsDespatchModuleLicenced || AuthorizationService.HasCaldaLiaSysAdminRights)
            {
                // Despatch menu: trolley management, module settings and store locations.
                var menu = new MenuButtonViewModel("Despatch Module", false);
                var coll = new System.Collections.ObjectModel.ObservableCollection<ControlViewModel>();
                coll.Add(new MenuItemViewModel("Trolley Management", "DespatchTrolley", false) { Command = CreateAdminCommand("DespatchTrolleyManagementView", PermissionEnum.ADMIN_EDIT_DESPATCHTROLLEYS) });
                coll.Add(new MenuItemViewModel("Module Settings", "DespatchModule", false) { Command = CreateAdminCommand("DespatchSettingsEditView", PermissionEnum.ADMIN_EDIT_DESPATCHOPTIONS) });
                coll.Add(new MenuItemViewModel("Manage Store Locations", "DespatchModule", false) { Command = CreateAdminCommand("DespatchStoreManagementView", PermissionEnum.ADMIN_EDIT_DESPATCHSTORELOCATIONS) });
                menu.ControlViewModelCollection = coll;
                tab.Controls.Add(menu);
            }
            // Theatre menu. It is the only module menu whose items depend on a setting as well as
            // on the licence check.
            if (AuthorizationService.IsTheatreModuleLicenced || AuthorizationService.HasCaldaLiaSysAdminRights)
            {
                var menu = new MenuButtonViewModel("Theatre Module", "EditTheatre", false);
                var coll = new System.Collections.ObjectModel.ObservableCollection<ControlViewModel>();
                // Theatre Report Groups and Theatre Groups both require ADMIN_EDIT_THEATRES, so a
                // user holding that one permission can open both views.
                coll.Add(new MenuItemViewModel("Theatre Report Groups", "TheatreGroup", false) { Command = CreateAdminCommand("TheatreReportGroupManagementView", PermissionEnum.ADMIN_EDIT_THEATRES) });
                coll.Add(new MenuItemViewModel("Theatre Groups", "TheatreGroup", false) { Command = CreateAdminCommand("TheatreGroupManagementView", PermissionEnum.ADMIN_EDIT_THEATRES) });
                coll.Add(new MenuItemViewModel("Theatre Management", "TheatreManagement", false) { Command = CreateAdminCommand("TheatreManagementView", PermissionEnum.ADMIN_EDIT_THEATRELOCATIONS) });
                coll.Add(new MenuItemViewModel("Theatre Products", "TheatreProduct", false) { Command = CreateAdminCommand("TheatreProductManagementView", PermissionEnum.ADMIN_EDIT_THEATREPRODUCTS) });
                coll.Add(new MenuItemViewModel("Theatre Product Types", "TheatreProduct", false) { Command = CreateAdminCommand("TheatreProductTypeManagementView", PermissionEnum.ADMIN_EDIT_THEATREPRODUCTTYPES) });
                coll.Add(new MenuItemViewModel("Theatre Suppliers", "TheatreSupplier", false) { Command = CreateAdminCommand("TheatreSupplierManagementView", PermissionEnum.ADMIN_EDIT_THEATRESUPPLIERS) });
                // Read from the settings service each time the tab is built. If the setting is
                // false, the menu goes straight from Theatre Suppliers to Module Settings with no
                // Theatre Users entry.
                if (_settingsService.GetBooleanSetting(SettingEnum.AllowNonReadOnlyPackSuppliersForTheatre))
                    coll.Add(new MenuItemViewModel("Theatre Users", "TheatreUser", false) { Command = CreateAdminCommand("TheatreUserManagementView", PermissionEnum.ADMIN_EDIT_THEATRE_USERS) });
                coll.Add(new MenuItemViewModel("Module Settings", "TheatreModuleSettings", false) { Command = CreateAdminCommand("TheatreModuleSettingsView", PermissionEnum.ADMIN_EDIT_THEATREOPTIONS) });
                menu.ControlViewModelCollection = coll;
                tab.Controls.Add(menu);
            }
            // Transfer menu, with two items.
            if (AuthorizationService.IsTransferModuleLicenced || AuthorizationService.HasCaldaLiaSysAdminRights)
            {
                var menu = new MenuButtonViewModel("Transfer Module", false);
                var coll = new System.Collections.ObjectModel.ObservableCollection<ControlViewModel>();
                coll.Add(new MenuItemViewModel("Module Settings", "TransferModule", false) { Command = CreateAdminCommand("TransferSettingsEditView", PermissionEnum.ADMIN_EDIT_TRANSFEROPTIONS) });
                // The store-location item opens the transfer point selection view with
                // FunctionType=TransferPointStoreLocation in the navigation query. That query
                // value is what separates it from the Transfer Points button in the Definitions
                // group, which opens a different view with the same ADMIN_EDIT_TRANSFERPOINT
                // permission and no query.
                coll.Add(new MenuItemViewModel("Manage Store Locations", "TransferModule", false) { Command = CreateAdminCommand("SelectTransferPointView", PermissionEnum.ADMIN_EDIT_TRANSFERPOINT, new global::Microsoft.Practices.Prism.UriQuery { { "FunctionType", "TransferPointStoreLocation" } }) });
                menu.ControlViewModelCollection = coll;
                tab.Controls.Add(menu);
            }
            if (AuthorizationService.IsComplianceModuleLicenced || AuthorizationService.HasCaldaLiaSysAdminRights)
            {
                // The compliance licence controls an SLA button whose command comes from
                // CommonViewModel, not from an admin view.
                tab.Controls.Add(new ButtonViewModel("SLA Module", "Timer") { Command = CommonViewModel.SLASettingCommand });
            }
            if (AuthorizationService.IsTransportModuleLicenced || AuthorizationService.HasCaldaLiaSysAdminRights)
            {
                // Transport menu, with four items for vehicles, vehicle checks, routes and mobile
                // devices.
                var menu = new MenuButtonViewModel("Transport Module", false);
                var coll = new System.Collections.ObjectModel.ObservableCollection<ControlViewModel>();
                coll.Add(new MenuItemViewModel("Vehicles", "Vehicle", false) { Command = CreateAdminCommand("VehiclesManagementView", PermissionEnum.ADMIN_EDIT_VEHICLE) });
                coll.Add(new MenuItemViewModel("Vehicle Checks", "VehicleCheck", false) { Command = CreateAdminCommand("VehicleCheckManagementView", PermissionEnum.ADMIN_EDIT_VEHICLECHECKS) });
                coll.Add(new MenuItemViewModel("Routes", "Route", false) { Command = CreateAdminCommand("RouteManagementView", PermissionEnum.ADMIN_EDIT_ROUTEMANAGEMENT) });
                coll.Add(new MenuItemViewModel("Mobile Devices", "MobileDevice", false) { Command = CreateAdminCommand("MobileDeviceManagementView", PermissionEnum.ADMIN_EDIT_TRANSPORTDEVICE) });
                menu.ControlViewModelCollection = coll;
                tab.Controls.Add(menu);
            }
            if (AuthorizationService.IsLoanKitModuleLicenced || AuthorizationService.HasCaldaLiaSysAdminRights)
            {
                // Loan kit menu, holding consultant and procedure management items.
                var menu = new MenuButtonViewModel("Loan Kit Module", "LoanKitOrder", false);
                var coll = new System.Collections.ObjectModel.ObservableCollection<ControlViewModel>();
                // One UriQuery instance is passed to both loan kit items, so both views receive
                // FromFunction=LoanKit. The booking tab opens the same two view names without this
                // query.
                var query = new global::Microsoft.Practices.Prism.UriQuery { { "FromFunction", "LoanKit" } };
                // This item opens the same view name with the same permission as the Consultant
                // Management button on the booking tab; only the query argument differs.
                coll.Add(new MenuItemViewModel("Consultant Management", "Consultant", false) { Command = CreateAdminCommand("ConsultantManagementView", PermissionEnum.ADMIN_EDIT_CONSULTANTS, query) });
                coll.Add(new MenuItemViewModel("Procedure Management", "Procedure", false) { Command = CreateAdminCommand("ProcedureManagementView", PermissionEnum.ADMIN_EDIT_PROCEDURES, query) });
                menu.ControlViewModelCollection = coll;
                tab.Controls.Add(menu);
            }

            // Definitions group. Its buttons follow in order, and two of them are conditional.
            tab.ControlGroups.Add(new ControlGroupViewModel("Definitions", "GroupDefinitions"));
            // List Definition uses the shared command from CommonViewModel; the other Definitions
            // buttons open admin views.
            tab.Controls.Add(new ButtonViewModel("List Definition") { Command = CommonViewModel.ListDefinitionCommand });
            tab.Controls.Add(new ButtonViewModel("Required Fields") { Command = CreateAdminCommand("RequiredFieldsEditView", PermissionEnum.ADMIN_EDIT_REQUIREDFIELDSSETTINGS) });
            tab.Controls.Add(new ButtonViewModel("Transfer Points") { Command = CreateAdminCommand("TransferPointManagementView", PermissionEnum.ADMIN_EDIT_TRANSFERPOINT) });

            // Unlike the module blocks above, there is no system-admin override here. Hospitals
            // appears only when the booking or transport module is licensed, even for a user with
            // HasCaldaLiaSysAdminRights.
            if (AuthorizationService.IsBookingModuleLicenced || AuthorizationService.IsTransportModuleLicenced)
                tab.Controls.Add(new ButtonViewModel("Hospitals", "TransferPoints") { Command = CreateAdminCommand("HospitalManagementView", PermissionEnum.ADMIN_EDIT_HOSPITAL) });

            tab.Controls.Add(new ButtonViewModel("Non Conform Reason", "NonConform") { Command = CreateAdminCommand("NonConformanceManagementView", PermissionEnum.ADMIN_EDIT_NONCONFORMANCEREASONS) });
            tab.Controls.Add(new ButtonViewModel("Suppliers") { Command = CreateAdminCommand("SupplierManagementView", PermissionEnum.ADMIN_EDIT_PACKSUPPLIERS) });
            tab.Controls.Add(new ButtonViewModel("Repair and Service Locations", "RepairService") { Command = CreateAdminCommand("RepairServiceLocationManagementView", PermissionEnum.ADMIN_EDIT_LOCATIONS) });
            // Controlled by the HasTriggeredEvent flag on the authorization service rather than by
            // a module licence or admin rights.
            if (AuthorizationService.HasTriggeredEvent)
                tab.Controls.Add(new ButtonViewModel("Triggered Events") { Command = CreateAdminCommand("TriggeredEventManagementView", PermissionEnum.ADMIN_EDIT_TRIGGEREDEVENTS) });
            // The Theatre Stock Grouping button does not depend on the theatre licence and is
            // added for every user.
            tab.Controls.Add(new ButtonViewModel("Theatre Stock Grouping", "TheatreStockManagement") { Command = CreateAdminCommand("TheatreItemGroupManagementView", PermissionEnum.ADMIN_EDIT_THEATREPACKGROUPS) });
            tab.Controls.Add(new ButtonViewModel("GTIN Assign", "AssignGrouping") { Command = CreateAdminCommand("GTINAssignManagementView", PermissionEnum.ADMIN_EDIT_PACKGROUPINGASSIGN) });

            return tab;
        }

        /// <summary>
        /// View Management tab. It has fixed Search, Details, Actions and Summary groups and a
        /// conditional Machines group.
        /// </summary>
        TabViewModel GetViewManagementTab()
        {
            var tab = new TabViewModel { Header = "View Management" };

            tab.ControlGroups.Add(new ControlGroupViewModel("Search", "GroupSearch"));
            // The same FilterInventoryCommand instance is bound here and on five other tabs:
            // Inventory, Inventory Content, Media Library, File Data and Search.
            tab.Controls.Add(new ButtonViewModel("Create Filter") { Command = _inventoryController.FilterInventoryCommand });

            tab.ControlGroups.Add(new ControlGroupViewModel("Details", "GroupViewDetails"));
            tab.Controls.Add(new ButtonViewModel("Versions") { Command = _inventoryController.VersionsCommand });
            tab.Controls.Add(new ButtonViewModel("View Archive") { Command = _inventoryController.ArchivedPacksCommand });

            // The outer condition is exactly the union of the four inner conditions below, so the
            // Machines group is added only when at least one of its button sets will be added too.
            // For example, a user with only the autoclave licence gets the group with just the
            // three autoclave buttons.
            if (AuthorizationService.IsWashRoomModuleLicenced || AuthorizationService.IsAutoclaveModuleLicenced || AuthorizationService.IsDespatchModuleLicenced || AuthorizationService.IsStorageCabinetModuleLicenced || AuthorizationService.HasCaldaLiaSysAdminRights)
            {
                tab.ControlGroups.Add(new ControlGroupViewModel("Machines", "GroupMachines"));
                if (AuthorizationService.IsWashRoomModuleLicenced || AuthorizationService.HasCaldaLiaSysAdminRights)
                {
                    // Cycle history and the live washer, chamber and cart views each require their
                    // own view permission.
                    tab.Controls.Add(new ButtonViewModel("Washer Cycle History", "WasherNotes") { Command = CreateAdminCommand("WasherCycleHistoryManagementView", PermissionEnum.ADMIN_VIEW_WASHERNOTES) });
                    tab.Controls.Add(new ButtonViewModel("Active Washer") { Command = CreateAdminCommand("ActiveWashersView", PermissionEnum.ADMIN_VIEW_ACTIVEWASHERS) });
                    tab.Controls.Add(new ButtonViewModel("Active Chambers") { Command = CreateAdminCommand("ActiveChambersView", PermissionEnum.ADMIN_VIEW_ACTIVECHAMBERS) });
                    tab.Controls.Add(new ButtonViewModel("Active Washer Cart", "ActiveWasher") { Command = CreateAdminCommand("ActiveWasherCartView", PermissionEnum.ADMIN_VIEW_ACTIVEWASHERCARTS) });
                }
                if (AuthorizationService.IsStorageCabinetModuleLicenced || AuthorizationService.HasCaldaLiaSysAdminRights)
                {
                    tab.Controls.Add(new ButtonViewModel("Active Cabinets", "Cabinet") { Command = CreateAdminCommand("ActiveStorageCabinetsView", PermissionEnum.ADMIN_VIEW_ACTIVESTORAGECABINETS) });
                }
                if (AuthorizationService.IsAutoclaveModuleLicenced || AuthorizationService.HasCaldaLiaSysAdminRights)
                {
                    tab.Controls.Add(new ButtonViewModel("Autoclave Cycle History", "AutoclaveNotes") { Command = CreateAdminCommand("AutoclaveCycleHistoryManagementView", PermissionEnum.ADMIN_VIEW_AUTOCLAVENOTES) });
                    tab.Controls.Add(new ButtonViewModel("Active Autoclave") { Command = CreateAdminCommand("ActiveAutoclavesView", PermissionEnum.ADMIN_VIEW_ACTIVEAUTOCLAVES) });
                    tab.Controls.Add(new ButtonViewModel("Active Autoclave Trolley", "ActiveAutoclave") { Command = CreateAdminCommand("ActiveAutoclaveTrolleyView", PermissionEnum.ADMIN_VIEW_ACTIVEAUTOCLAVETROLLEYS) });
                }
                if (AuthorizationService.IsDespatchModuleLicenced || AuthorizationService.HasCaldaLiaSysAdminRights)
                {
                    // Both branches add a button with the same label and icon. With the transport
                    // licence the button opens ActiveDespatchTrolleyTransportView; otherwise it
                    // opens ActiveDespatchTrolleyView. The permission is the same in both cases.
                    if (AuthorizationService.IsTransportModuleLicenced)
                        tab.Controls.Add(new ButtonViewModel("Active Despatch Trolley", "DefaultTransferPoint") { Command = CreateAdminCommand("ActiveDespatchTrolleyTransportView", PermissionEnum.ADMIN_VIEW_ACTIVEDESPATCHTROLLEYS) });
                    else
                        tab.Controls.Add(new ButtonViewModel("Active Despatch Trolley", "DefaultTransferPoint") { Command = CreateAdminCommand("ActiveDespatchTrolleyView", PermissionEnum.ADMIN_VIEW_ACTIVEDESPATCHTROLLEYS) });
                }
            }

            // Actions group, with no licence checks. Some buttons open admin views and others call
            // inventory controller commands.
            tab.ControlGroups.Add(new ControlGroupViewModel("Actions", "GroupActions"));
            tab.Controls.Add(new ButtonViewModel("Non Conform Action", "Non-conformanceAction") { Command = CreateAdminCommand("NonConformanceActionManagementView", PermissionEnum.ADMIN_VIEW_NONCONFORMANCEACTIONS) });
            // Cost adjustment and description replacement run through inventory controller
            // commands, not through CreateAdminCommand, so no permission is passed from here.
            tab.Controls.Add(new ButtonViewModel("Item Tray Cost Adjustment", "CostAdjustment") { Command = _inventoryController.CostAdjustmentCommand });
            tab.Controls.Add(new ButtonViewModel("Replace Description", "Replace") { Command = _inventoryController.ReplaceDescriptionCommand });
            tab.Controls.Add(new ButtonViewModel("Decon Certificate Action", "DeconCert") { Command = CreateAdminCommand("DecontaminationManagementView", PermissionEnum.ADMIN_VIEW_DECONTAMINATIONS) });
            tab.Controls.Add(new ButtonViewModel("Despatch Credit Pack", "DespatchCredit") { Command = CreateAdminCommand("DespatchCreditPackView", PermissionEnum.ADMIN_VIEW_DESPATCHCREDITPACKS) });

            // Both summary buttons use commands from CommonViewModel.
            tab.ControlGroups.Add(new ControlGroupViewModel("Summary", "ProductionSummary"));
            tab.Controls.Add(new ButtonViewModel("Production Summary", "ProductionSummary") { Command = CommonViewModel.ProductionSummaryCommand });
            tab.Controls.Add(new ButtonViewModel("Theatre Group Summary", "ReportPatientSummary") { Command = CommonViewModel.TheatreGroupSummaryCommand });

            return tab;
        }

        /// <summary>
        /// User Management tab. Four permission-checked buttons are always present, followed by
        /// three blocks gated by different admin rights flags.
        /// </summary>
        TabViewModel GetUserManagementTab()
        {
            var tab = new TabViewModel { Header = "User Management" };

            tab.ControlGroups.Add(new ControlGroupViewModel("Management", "GroupUserManagement"));
            tab.Controls.Add(new ButtonViewModel("Login Management") { Command = CreateAdminCommand("LoginManagementView", PermissionEnum.ADMIN_EDIT_LOGINMANAGEMENT) });
            tab.Controls.Add(new ButtonViewModel("Operator Management") { Command = CreateAdminCommand("OperatorManagementView", PermissionEnum.ADMIN_EDIT_OPERATORS) });
            tab.Controls.Add(new ButtonViewModel("Role Management") { Command = CreateAdminCommand("RoleManagementView", PermissionEnum.ADMIN_EDIT_ROLEPERMISSIONSMANAGEMENT) });
            tab.Controls.Add(new ButtonViewModel("Login Administration", "LoginManagement") { Command = CreateAdminCommand("LoginAdminView", PermissionEnum.ADMIN_EDIT_LOGINADMINISTRATION) });

            // These views pass PermissionEnum.None, so their visibility depends entirely on the
            // HasCaldaLiaSysAdminRights check around them rather than on a role permission.
            if (AuthorizationService.HasCaldaLiaSysAdminRights)
            {
                tab.Controls.Add(new ButtonViewModel("Site Management", "SiteAdmin") { Command = CreateAdminCommand("SiteLocationManagementView", PermissionEnum.None) });
                tab.Controls.Add(new ButtonViewModel("System Settings", "SystemAdmin") { Command = CreateAdminCommand("SystemSettingEditView", PermissionEnum.None) });
                tab.Controls.Add(new ButtonViewModel("Scheduled Tasks", "Refresh") { Command = CreateAdminCommand("ScheduledTaskManagementView", PermissionEnum.None) });
                tab.Controls.Add(new ButtonViewModel("External Service", "RefreshExternal") { Command = CreateAdminCommand("ExternalServiceManagementView", PermissionEnum.None) });
                tab.Controls.Add(new ButtonViewModel("Scan Value Modifier", "ReplaceText") { Command = CreateAdminCommand("ScanValueModifierManagementView", PermissionEnum.None) });
            }
            // Site admin rights alone add Module Management. A user with both sys and site rights
            // sees both sets of buttons.
            if (AuthorizationService.HasCaldaLiaSiteAdminRights)
            {
                tab.Controls.Add(new ButtonViewModel("Module Management", "SystemAdmin") { Command = CreateAdminCommand("ModuleManagementView", PermissionEnum.None) });
            }
            // Controlled by a third flag, HasCaldaLiaAdminRights, which is checked independently
            // of the two above.
            if (AuthorizationService.HasCaldaLiaAdminRights)
            {
                tab.Controls.Add(new ButtonViewModel("Workstation Management", "Workstation") { Command = CreateAdminCommand("WorkstationManagementView", PermissionEnum.None) });
            }

            return tab;
        }

        /// <summary>
        /// Inventory Management tab. Apart from one Stock view, almost every control is bound to an
        /// inventory controller command.
        /// </summary>
        TabViewModel GetInventoryManagementTab()
        {
            // This is the only builder that sets IsSelected, so this tab is the one marked
            // selected even though it is fourth in the list.
            var tab = new TabViewModel
            {
                Header = "Inventory Management",
                IsSelected = true,
                ControlGroups = { new ControlGroupViewModel("Search", "GroupSearch") }
            };

            tab.Controls.Add(new ButtonViewModel("Create Filter") { Command = _inventoryController.FilterInventoryCommand });

            tab.ControlGroups.Add(new ControlGroupViewModel("Item Actions", "GroupItemActions"));
            tab.Controls.Add(new ButtonViewModel("New") { Command = _inventoryController.AddInventoryCommand });
            tab.Controls.Add(new ButtonViewModel("Edit") { Command = _inventoryController.EditInventoryCommand });

            // Labelled Archive but bound to DeleteInventoryCommand with the Delete icon.
            tab.Controls.Add(new ButtonViewModel("Archive", "Delete") { Command = _inventoryController.DeleteInventoryCommand });
            tab.Controls.Add(new ButtonViewModel("Multi-Update", "Update") { Command = _inventoryController.UpdateInventoryCommand });
            tab.Controls.Add(new ButtonViewModel("Duplicate") { Command = _inventoryController.DuplicateInventoryCommand });
            tab.Controls.Add(new ButtonViewModel("Update Alerts", "AlertBulkUpdate") { Command = _inventoryController.UpdateAlertCommand });
            tab.Controls.Add(new ButtonViewModel("Update Comments", "CommentsMultiFunction") { Command = _inventoryController.UpdateCommentCommand });

            tab.Controls.Add(new ButtonViewModel("Details") { Command = _inventoryController.ViewInventoryDetailsCommand });

            // The dropdown items are built inline with a collection initializer instead of the
            // build-then-assign pattern used on the settings tab. Each item binds a different
            // barcode print command.
            tab.Controls.Add(new MenuButtonViewModel("Barcode", false)
            {
                ControlViewModelCollection = new System.Collections.ObjectModel.ObservableCollection<ControlViewModel>
                {
                    new MenuItemViewModel("By Code", "Barcode", false){Command = _inventoryController.PrintBarcodeByCodeCommand},
                    new MenuItemViewModel("By GIAI", "Barcode", false){Command = _inventoryController.PrintBarcodeByGIAICommand},
                    new MenuItemViewModel("By Code, split alphabetically", "Barcode", false){Command = _inventoryController.PrintBarcodeByCodeGroupedCommand},
                    new MenuItemViewModel("By GIAI, split alphabetically", "Barcode", false){Command = _inventoryController.PrintBarcodeByGIAIGroupedCommand},
                }
            });

            tab.ControlGroups.Add(new ControlGroupViewModel("Repair and Service", "GroupRepairService"));
            tab.Controls.Add(new ButtonViewModel("Repair", "RepairSend") { Command = _inventoryController.RepairCommand });
            tab.Controls.Add(new ButtonViewModel("Service", "ServiceSend") { Command = _inventoryController.ServiceCommand });
            tab.Controls.Add(new ButtonViewModel("Return From Repair/Service", "RepairReturn") { Command = _inventoryController.ReturnCommand });

            tab.ControlGroups.Add(new ControlGroupViewModel("Stock", "GroupStock"));
            // Stock opens an admin view requiring STOCK_VIEW. The identical button is added on the
            // Inventory Content Management tab.
            tab.Controls.Add(new ButtonViewModel("Stock") { Command = CreateAdminCommand("StockManagementView", PermissionEnum.STOCK_VIEW) });

            tab.ControlGroups.Add(new ControlGroupViewModel("Functions", "GroupInventoryFunctions"));
            // Non-conformance dropdown. The first three items differ by scope: the selected item,
            // all selected items, or multiple items. The last two are the ad hoc entry and record
            // viewing.
            tab.Controls.Add(new MenuButtonViewModel("Non Conform", "NonConform", false)
            {
                ControlViewModelCollection = new System.Collections.ObjectModel.ObservableCollection<ControlViewModel>
                {
                    new MenuItemViewModel("Selected Item", "NonConform", false){Command = _inventoryController.AddNonConformanceCommand},
                    new MenuItemViewModel("All Selected Items", "NonConform", false){Command = _inventoryController.AddMultiSelectedNonConformanceCommand},
                    new MenuItemViewModel("Multiple Items", "NonConform", false){Command = _inventoryController.AddMultiNonConformanceCommand},
                    new MenuItemViewModel("Adhoc", "NCAdHoc", false){Command = _inventoryController.NonConformanceAdhocCommand},
                    new MenuItemViewModel("View Records", "NonConform", false){Command = _inventoryController.ViewNonConformanceCommand},
                }
            });
            tab.Controls.Add(new ButtonViewModel("Work Order", "WorksOrders") { Command = _inventoryController.WorkOrderCommand });
            // Decontamination certificate menu, with three items all bound to inventory controller
            // commands.
            tab.Controls.Add(new MenuButtonViewModel("Decontamination Certificate", "DeconCert", false)
            {
                ControlViewModelCollection = new System.Collections.ObjectModel.ObservableCollection<ControlViewModel>
                {
                    new MenuItemViewModel("Selected Item", "DeconCertAdd", false){ Command = _inventoryController.DecontaminationFromPackCommand },
                    new MenuItemViewModel("All Selected Items", "DeconCertAdd", false){ Command = _inventoryController.DecontaminationMultiPackCommand },
                    new MenuItemViewModel("Adhoc", "DeconCertAdd", false){ Command = _inventoryController.DecontaminationAdhocCommand },
                }
            });
            // Priority menu. Permanent, temporary and clear each map to a separate controller
            // command.
            tab.Controls.Add(new MenuButtonViewModel("Priorities", "Priorities", false)
            {
                ControlViewModelCollection = new System.Collections.ObjectModel.ObservableCollection<ControlViewModel>
                {
                    new MenuItemViewModel("Permanent", "PrioritiesPermanent", false){Command = _inventoryController.SetPermanentPriorityCommand},
                    new MenuItemViewModel("Temporary", "PrioritiesTemporary", false){Command = _inventoryController.SetTemporaryPriorityCommand},
                    new MenuItemViewModel("Clear", "PrioritiesRemove", false){Command = _inventoryController.ClearPriorityCommand},
                }
            });
            tab.Controls.Add(new MenuButtonViewModel("Lock Sets", "LockSets", false)
            {
                ControlViewModelCollection = new System.Collections.ObjectModel.ObservableCollection<ControlViewModel>
                {
                    new MenuItemViewModel("Lock Selected Sets", "LockSets", false){ Command = _inventoryController.LockSetsCommand },
                    new MenuItemViewModel("Unlock Selected Sets", "UnlockSets", false){ Command = _inventoryController.UnlockSetsCommand },
                    new MenuItemViewModel("View Selected Locked Set", "LockSets", false){ Command = _inventoryController.ViewLockSetsCommand },
                }
            });
            // The tab ends with a single extra-process button, after the four dropdown menus.
            tab.Controls.Add(new ButtonViewModel("Item Extra Process", "ExtraProcess") { Command = _inventoryController.PackExtraProcessCommand });

            return tab;
        }

        /// <summary>
        /// Inventory Content Management tab. It has a filter button, content actions, the shared
        /// Stock view and header management.
        /// </summary>
        TabViewModel GetInventoryContentManagementTab()
        {
            var tab = new TabViewModel
                          {
                              Header = "Inventory Content Management",
                              ControlGroups = { new ControlGroupViewModel("Search", "GroupSearch") }
                          };

            tab.Controls.Add(new ButtonViewModel("Create Filter") { Command = _inventoryController.FilterInventoryCommand });

            tab.ControlGroups.Add(new ControlGroupViewModel("Content Actions", "GroupContentActions"));
            tab.Controls.Add(new ButtonViewModel("Add") { Command = _inventoryController.QuickAddStockCommand });
            tab.Controls.Add(new ButtonViewModel("Remove") { Command = _inventoryController.StockQuickRemoveCommand });
            tab.Controls.Add(new ButtonViewModel("Replace") { Command = _inventoryController.QuickReplaceStockCommand });
            tab.Controls.Add(new ButtonViewModel("Item Action", "Missing") { Command = _inventoryController.MissingInventoryCommand });
            tab.Controls.Add(new ButtonViewModel("Details") { Command = _inventoryController.ViewInventoryDetailsCommand });
            tab.Controls.Add(new ButtonViewModel("Multi-Order") { Command = _inventoryController.MultipleReOrderCommand });
            // The second argument reuses the New icon for the multi-add header button.
            tab.Controls.Add(new ButtonViewModel("Multi-add Header","New") { Command = _inventoryController.MultipleAddHeaderCommand });

            tab.ControlGroups.Add(new ControlGroupViewModel("Stock", "GroupStock"));
            tab.Controls.Add(new ButtonViewModel("Stock") { Command = CreateAdminCommand("StockManagementView", PermissionEnum.STOCK_VIEW) });

            tab.ControlGroups.Add(new ControlGroupViewModel("Headers", "ManageHeader"));
            // Both header views require STOCK_ADD, a stricter permission than the STOCK_VIEW
            // needed for the Stock button.
            tab.Controls.Add(new ButtonViewModel("Manage Headers", "ManageHeader") { Command = CreateAdminCommand("PackItemHeaderManagementView", PermissionEnum.STOCK_ADD) });
            tab.Controls.Add(new ButtonViewModel("Item Header Admin", "HeaderAdmin") { Command = CreateAdminCommand("PackItemHeaderPackManagementView", PermissionEnum.STOCK_ADD) });

            return tab;
        }

        /// <summary>
        /// Media Library Management tab. Images, documents and videos each get the same four
        /// operations: assign, manage, view and multi-update. All are bound to inventory controller
        /// commands.
        /// </summary>
        TabViewModel GetImagesDocumentsManagementTab()
        {
            var tab = new TabViewModel { Header = "Media Library Management", ControlGroups = { new ControlGroupViewModel("Search", "GroupSearch") } };

            tab.Controls.Add(new ButtonViewModel("Create Filter") { Command = _inventoryController.FilterInventoryCommand });

            tab.ControlGroups.Add(new ControlGroupViewModel("Images", "ImageGroup"));
            tab.Controls.Add(new ButtonViewModel("Assign Image", "ImageAdd") { Command = _inventoryController.AddImageCommand });
            tab.Controls.Add(new ButtonViewModel("Manage Images", "ImageEdit") { Command = _inventoryController.ManageImageCommand });
            tab.Controls.Add(new ButtonViewModel("View Images", "ImageView") { Command = _inventoryController.ViewImageCommand });
            tab.Controls.Add(new ButtonViewModel("Multi-Update Images", "ImageUpdate") { Command = _inventoryController.BulkImageCommand });

            tab.ControlGroups.Add(new ControlGroupViewModel("Documents", "DocumentGroup"));
            tab.Controls.Add(new ButtonViewModel("Assign Document", "DocumentAdd") { Command = _inventoryController.AddDocumentCommand });
            tab.Controls.Add(new ButtonViewModel("Manage Documents", "DocumentEdit") { Command = _inventoryController.ManageDocumentCommand });
            tab.Controls.Add(new ButtonViewModel("View Documents", "DocumentView") { Command = _inventoryController.ViewDocumentCommand });
            tab.Controls.Add(new ButtonViewModel("Multi-Update Documents", "DocumentUpdate") { Command = _inventoryController.BulkDocumentCommand });

            tab.ControlGroups.Add(new ControlGroupViewModel("Videos", "DocumentGroup"));
            tab.Controls.Add(new ButtonViewModel("Assign Video", "VideoAdd") { Command = _inventoryController.AddVideoCommand });
            tab.Controls.Add(new ButtonViewModel("Manage Videos", "VideoEdit") { Command = _inventoryController.ManageVideoCommand });
            tab.Controls.Add(new ButtonViewModel("View Videos", "VideoView") { Command = _inventoryController.ViewVideoCommand });
            tab.Controls.Add(new ButtonViewModel("Multi-Update Videos", "VideoUpdate") { Command = _inventoryController.BulkVideoCommand });

            // Functions group. It holds the media library assistant and checklist printing.
            tab.ControlGroups.Add(new ControlGroupViewModel("Functions", "GroupImageDocFunctions"));
            tab.Controls.Add(new ButtonViewModel("Media Library", "ImageAndDocumentAssist") { Command = _inventoryController.DocumentAssistCommand });
            tab.Controls.Add(new ButtonViewModel("Print Checklist", "CheckList") { Command = _inventoryController.PrintChecklistCommand });

            return tab;
        }

        /// <summary>
        /// File Data tab, holding only a filter button and the CSV import command.
        /// </summary>
        TabViewModel GetFileDataManagementTab()
        {
            var tab = new TabViewModel { Header = "File Data", ControlGroups = { new ControlGroupViewModel("Search", "GroupSearch") } };

            tab.Controls.Add(new ButtonViewModel("Create Filter") { Command = _inventoryController.FilterInventoryCommand });

            tab.ControlGroups.Add(new ControlGroupViewModel("Import", "GroupFileImport"));
            tab.Controls.Add(new ButtonViewModel("Load CSV File", "ImportPack") { Command = _inventoryController.ImportCSVPackCommand });

            return tab;
        }

        /// <summary>
        /// Search tab. All five buttons are bound to inventory controller commands, with no
        /// permission or licence checks here.
        /// </summary>
        TabViewModel GetSearchTab()
        {
            var tab = new TabViewModel
                          {
                              Header = "Search",
                              ControlGroups = { new ControlGroupViewModel("Search & Filter", "GroupSearch") }
                          };

            tab.Controls.Add(new ButtonViewModel("Create Filter") { Command = _inventoryController.FilterInventoryCommand });
            tab.Controls.Add(new ButtonViewModel("Locate") { Command = _inventoryController.LocateInventoryCommand });
            tab.Controls.Add(new ButtonViewModel("Items In Department") { Command = _inventoryController.PacksInDepartmentCommand });
            tab.Controls.Add(new ButtonViewModel("Assign Item Groups", "AssignGrouping") { Command = _inventoryController.AssignPackGroupCommand });
            tab.Controls.Add(new ButtonViewModel("Filter By Groups", "ViewGrouping") { Command = _inventoryController.FilterPackGroupCommand });

            return tab;
        }

        /// <summary>
        /// The only builder that can return null. Without the booking licence there is no
        /// system-admin override, so the whole tab is omitted and GetAvailableTabs filters it out.
        /// </summary>
        TabViewModel GetBookingsManagementTab()
        {
            if (AuthorizationService.IsBookingModuleLicenced)
            {
                var tab = new TabViewModel
                {
                    Header = "Bookings Management",
                };
                tab.ControlGroups.Add(new ControlGroupViewModel("Booking Actions", "GroupBookingActions"));
                tab.Controls.Add(new ButtonViewModel("Consultant Preferences", "ViewGrouping") { Command = CreateAdminCommand("ConsultantPreferencesManagementView", PermissionEnum.ADMIN_EDIT_CONSULTANTPREFERENCES) });

                tab.ControlGroups.Add(new ControlGroupViewModel("Bookings Module", "GroupBookingModule"));
                // The booking settings view is guarded by a list of four permissions instead of
                // one. That is why it calls CreateDefaultCommand directly rather than
                // CreateAdminCommand.
                var permissions = new List<PermissionEnum>() { PermissionEnum.ADMIN_EDIT_ORDERCUTOFFSETTINGS, PermissionEnum.ADMIN_EDIT_SURGERYPERIODS, PermissionEnum.ADMIN_ACTIONORDERPACK, PermissionEnum.ADMIN_DELETEORDER };
                // Same trailing false argument as CreateAdminCommand passes, but with the
                // permission list overload.
                tab.Controls.Add(new ButtonViewModel("Module Settings", "Settings") { Command = CreateDefaultCommand("BookingModuleSettingsEditView", permissions, false) });
                tab.Controls.Add(new ButtonViewModel("Rank Availability Checks", "Settings") { Command = CreateAdminCommand("AvailabilityCheckManagementView", PermissionEnum.ADMIN_EDIT_AVAILABILITYRANKINGS) });
                // These consultant and procedure buttons open the same views as the loan kit menu
                // items, but without the FromFunction query.
                tab.Controls.Add(new ButtonViewModel("Consultant Management", "Consultant") { Command = CreateAdminCommand("ConsultantManagementView", PermissionEnum.ADMIN_EDIT_CONSULTANTS) });
                tab.Controls.Add(new ButtonViewModel("Procedure Management", "Procedure") { Command = CreateAdminCommand("ProcedureManagementView", PermissionEnum.ADMIN_EDIT_PROCEDURES) });
                tab.Controls.Add(new ButtonViewModel("Procedure Cluster Management", "Procedure") { Command = CreateAdminCommand("ProcedureExtraManagementView", PermissionEnum.ADMIN_EDIT_PROCEDUREEXTRAS) });

                tab.ControlGroups.Add(new ControlGroupViewModel("Details", "GroupBookingActions"));
                tab.Controls.Add(new ButtonViewModel("Item Schedule", "PackSchedule") { Command = _inventoryController.BookingShowPackScheduleCommand });

                // The seed button and its group appear only for site admins, and only inside a tab
                // that already requires the booking licence.
                if (AuthorizationService.HasCaldaLiaSiteAdminRights)
                {
                    tab.ControlGroups.Add(new ControlGroupViewModel("Cosmos Database", "BookingDatabaseSeed"));
                    tab.Controls.Add(new ButtonViewModel("Seed Database", "BookingDatabaseSeed") { Command = _inventoryController.BookingSeedDatabaseCommand });
                }

                return tab;
            }
            else
            {
                // A null result here is expected and handled by the null filter in
                // GetAvailableTabs.
                return null;
            }
        }
        #endregion
    }
}
