using System;
using System.Collections.Generic;
using System.Linq;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Autoclave;
using SyvaVan.Common.Requests.Compliance;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Requests.Despatch;
using SyvaVan.Common.Requests.IAP;
using SyvaVan.Common.Requests.Logistics;
using SyvaVan.Common.Requests.StorageCabinet;
using SyvaVan.Common.Requests.Washer;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.Responses.Washer;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Washer;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.SettingsArea
{
    /// <summary>
    /// The jobs of the settings management screens, each through the view model the
    /// Administration ribbon opens. Nobody is signed in, so no operator holds a permission.
    /// </summary>
    public sealed class SettingsJobTests : SettingsParts
    {
        /// <summary>
        /// Collects the payload of every OperatorScanRequiredEvent raised while a test runs.
        /// </summary>
        private readonly List<OperatorRequirements> _scans = new List<OperatorRequirements>();

        public SettingsJobTests()
        {
            Parts.Events.GetEvent<OperatorScanRequiredEvent>().Subscribe(r => _scans.Add(r));
            // A default answer with an empty settings list, so any settings edit screen that loads
            // a group gets a response without the test setting one.
            StandInServer.SetAnswer<GetSiteSettingsUpdateRequest>(new SiteSettingsUpdateResponse { Entity = new SiteSettingsUpdateDTO { Settings = new List<SettingDTO>() } });
        }

        /// <summary>
        /// Lists the group of each site-settings load received, in the order received; comparing it
        /// with a one-element array shows that exactly one load was sent, and for which group.
        /// </summary>
        private SettingGroupEnum[] SettingGroupsLoaded
        {
            get { return StandInServer.ReceivedRequests.OfType<GetSiteSettingsUpdateRequest>().Select(r => r.GroupType).ToArray(); }
        }

        [Fact]
        public void TheWashersAndCartsOfTheSiteAreSearchedAndTheWashAreaSettingsLoaded()
        {
            var washer = new WasherHeaderDTO { Id = Guid.NewGuid(), Name = "W1", IsActive = true };
            StandInServer.SetAnswer<SearchWasherRequest>(new WasherSearchResponse { Entities = new List<WasherHeaderDTO> { washer }, TotalNumberOfRecords = 1 });

            var screen = Open<IWasherManagementViewModel>("WasherManagementView", region: "MainRegion");
            Open<IWasherCartManagementViewModel>("WasherCartManagementView", region: "MainRegion");
            Open<IWashAreaSettingsEditViewModel>("WashAreaSettingsEditView");

            // The screen's own Filter object is the one sent as the search filter, not a copy of
            // it.
            Assert.Same(screen.Filter, Sent<SearchWasherRequest>().EntityFilter);
            Assert.Equal(new[] { washer }, screen.Results);
            Assert.NotNull(Sent<SearchWasherCartRequest>().EntityFilter);
            // Of the three screens opened, only one loads site settings, and it asks for the
            // UserOptions group alone.
            Assert.Equal(new[] { SettingGroupEnum.UserOptions }, SettingGroupsLoaded);
        }

        /// <summary>
        /// The washers' display order, opened with the name Washer Management passes (behind the
        /// ModifyDisplayOrder permission, which no operator here holds), loads the washers' order.
        /// </summary>
        [Fact]
        public void TheWashersDisplayOrderLoadsTheWashersOrder()
        {
            // The enum is concatenated by name, so the query reads "?FromFunction=Washer", and
            // that function type is what the order request and the title take.
            var screen = (DisplayOrderViewModel)Open<IDisplayOrderViewModel>("DisplayOrderView", "?FromFunction=" + TrackedEntityTypeEnum.Washer);

            Assert.Equal(TrackedEntityTypeEnum.Washer, Sent<GetDisplayOrderRequest>().FunctionType);
            Assert.Equal("Washer Display Order", screen.Title);
        }

        [Fact]
        public void TheAutoclavesAndTheirTrolleysAreSearchedAndTheAutoclaveSettingsLoaded()
        {
            Open<IAutoclaveManagementViewModel>("AutoclaveManagementView", region: "MainRegion");
            Open<IAutoclaveTrolleyManagementViewModel>("AutoclaveTrolleyManagementView", region: "MainRegion");
            Open<IAutoclaveSettingsEditViewModel>("AutoclaveSettingsEditView");

            Assert.NotNull(Sent<SearchAutoclaveRequest>().EntityFilter);
            Assert.NotNull(Sent<SearchAutoclaveTrolleyRequest>().EntityFilter);
            // Only the autoclave settings screen loads settings, and it loads the Autoclave group
            // once.
            Assert.Equal(new[] { SettingGroupEnum.Autoclave }, SettingGroupsLoaded);
        }

        [Fact]
        public void TheDespatchTrolleysAreSearchedAndTheDespatchSettingsLoaded()
        {
            Open<IDespatchTrolleyManagementViewModel>("DespatchTrolleyManagementView", region: "MainRegion");
            Open<IDespatchSettingsEditViewModel>("DespatchSettingsEditView");

            Assert.NotNull(Sent<SearchTrolleyRequest>().EntityFilter);
            // The despatch settings are loaded under the Dispatch group, once.
            Assert.Equal(new[] { SettingGroupEnum.Dispatch }, SettingGroupsLoaded);
        }

        [Fact]
        public void TheStorageCabinetsAreSearchedAndTheCabinetSettingsLoaded()
        {
            Open<IStorageCabinetManagementViewModel>("StorageCabinetManagementView", region: "MainRegion");
            Open<IStorageCabinetSettingsEditViewModel>("StorageCabinetSettingsEditView");

            Assert.NotNull(Sent<SearchStorageCabinetRequest>().EntityFilter);
            // The storage cabinet settings load the StorageCabinet group, once.
            Assert.Equal(new[] { SettingGroupEnum.StorageCabinet }, SettingGroupsLoaded);
        }

        [Fact]
        public void TheIapSettingsAreLoadedAndTheirPackingMachinesSearched()
        {
            // An empty answer for the main labels request, given before the IAP settings screen
            // opens.
            StandInServer.SetAnswer<GetAllMainLabelsRequest>(new ReportListResponse { Entities = new List<ReportHeaderDTO>() });

            var settings = Open<IIAPSettingsEditViewModel>("IAPSettingsEditView");
            // The machine type in the query string becomes the PackingMachineType of the search
            // filter.
            Open<IPackingMachineManagementViewModel>("PackingMachineManagementView", "?MachineType=VacuumPackMachine");

            Assert.Equal(SettingGroupEnum.IapSettings, Sent<GetSiteSettingsUpdateRequest>().GroupType);
            Assert.Equal(PackingMachineTypeEnum.VacuumPackMachine, Sent<SearchPackingMachineRequest>().EntityFilter.PackingMachineType);
            // The command that manages the vacuum machines cannot execute in this setup, where no
            // operator holds a permission.
            Assert.False(((IAPSettingsEditViewModel)settings).ManageVacuumPackingMachineCommand.CanExecute(null));
        }

        /// <summary>
        /// The typhoon machines, as the IAP settings open them (behind the settings permission):
        /// their list and a new machine are the typhoon type's.
        /// </summary>
        [Fact]
        public void TheTyphoonMachinesAreListedAndAddedAsTyphoonMachines()
        {
            // Both screens take their machine type from the same "?MachineType=TyphoonPackMachine"
            // query.
            var machines = (PackingMachineManagementViewModel)Open<IPackingMachineManagementViewModel>("PackingMachineManagementView", "?MachineType=" + PackingMachineTypeEnum.TyphoonPackMachine);
            var machine = (PackingMachineAddEditViewModel)Open<IPackingMachineAddEditViewModel>("PackingMachineAddEditView", "?MachineType=" + PackingMachineTypeEnum.TyphoonPackMachine);

            Assert.Equal("Typhoon Machines Management", machines.Title);
            Assert.Equal(PackingMachineTypeEnum.TyphoonPackMachine, Sent<SearchPackingMachineRequest>().EntityFilter.PackingMachineType);
            Assert.Equal("Add Typhoon Machine", machine.Title);
            // A new machine is given the query's type before anything is entered.
            Assert.Equal(PackingMachineTypeEnum.TyphoonPackMachine, machine.Model.MachineType);
        }

        [Fact]
        public void VehiclesVehicleChecksAndRoutesAreSearched()
        {
            // The default check type is listed second, so the filter id below shows that it is
            // chosen by IsDefault and not by its place in the list.
            var daily = new LookupHeaderDTO { Id = Guid.NewGuid(), IsDefault = true };
            StandInServer.SetAnswer<GetVehicleCheckTypeLookupListRequest>(new LookupListResponse { Entities = new List<LookupHeaderDTO> { new LookupHeaderDTO { Id = Guid.NewGuid() }, daily } });
            Open<IVehiclesManagementViewModel>("VehiclesManagementView", region: "MainRegion");
            Open<IVehicleCheckManagementViewModel>("VehicleCheckManagementView", region: "MainRegion");
            Open<IRouteManagementViewModel>("RouteManagementView", region: "MainRegion");

            Assert.NotNull(Sent<SearchVehiclesRequest>().EntityFilter);
            // The vehicle check search is filtered by the default check type's id.
            Assert.Equal(daily.Id, Sent<SearchVehicleCheckSettingRequest>().EntityFilter.VehicleCheckTypeId);
            Assert.NotNull(Sent<SearchRouteRequest>().EntityFilter);
        }

        [Fact]
        public void TheTransferPointsAreSearched()
        {
            Open<ITransferPointManagementViewModel>("TransferPointManagementView", region: "MainRegion");

            Assert.NotNull(Sent<SearchTransferPointRequest>().EntityFilter);
        }

        [Fact]
        public void TheReferenceDefinitionsAreSearched()
        {
            Open<IHospitalManagementViewModel>("HospitalManagementView", region: "MainRegion");
            Open<ISupplierManagementViewModel>("SupplierManagementView", region: "MainRegion");
            Open<IRepairServiceLocationManagementViewModel>("RepairServiceLocationManagementView", region: "MainRegion");
            Open<INonConformanceManagementViewModel>("NonConformanceManagementView", region: "MainRegion");
            Open<ITheatreItemGroupManagementViewModel>("TheatreItemGroupManagementView", region: "MainRegion");
            Open<IGTINAssignManagementViewModel>("GTINAssignManagementView", region: "MainRegion");

            // Each reference screen is only checked for sending its search.
            Assert.NotNull(Sent<SearchHospitalRequest>());
            Assert.NotNull(Sent<SearchSupplierRequest>());
            Assert.NotNull(Sent<SearchRepairServiceLocationRequest>());
            Assert.NotNull(Sent<SearchNonConformanceReasonRequest>());
            Assert.NotNull(Sent<SearchTheatreItemGroupRequest>());
            Assert.NotNull(Sent<SearchGTINAssignRequest>());
        }

        [Fact]
        public void TheSiteWideSettingsAreLoaded()
        {
            // An empty expiry-period lookup answer, given before the general settings screen
            // opens.
            StandInServer.SetAnswer<GetPackExpiryPeriodLookupListRequest>(new LookupListResponse { Entities = new List<LookupHeaderDTO>() });
            Open<IGeneralSettingsEditViewModel>("GeneralSettingsEditView");
            Open<ILabelSettingManagementViewModel>("LabelSettingManagementView", region: "MainRegion");
            Open<ISLAShiftSettingManagementViewModel>("SLAShiftSettingManagementView", region: "MainRegion");

            // The general settings screen loads the GeneralSettings group.
            Assert.Equal(SettingGroupEnum.GeneralSettings, Sent<GetSiteSettingsUpdateRequest>().GroupType);
            Assert.NotNull(Sent<SearchLabelSettingRequest>());
            Assert.NotNull(Sent<SearchComplianceShiftRequest>());
        }

        [Fact]
        public void TheSitesTheirSettingsAndModuleLicencesAreLoaded()
        {
            Open<ISiteLocationManagementViewModel>("SiteLocationManagementView", region: "MainRegion");
            Open<ISiteLocationSettingsViewModel>("SiteLocationSettingsView");
            var site = Guid.NewGuid();
            // The query carries the site id and a label name; the site id must reach the module
            // licence search.
            Open<ISiteLocationModuleManagementViewModel>("SiteLocationModuleManagementView", "?id=" + site + "&LabelName=Main");

            Assert.NotNull(Sent<SearchSiteLocationRequest>());
            // Of the three site screens, only the site settings screen loads a group,
            // SiteNonScreen.
            Assert.Equal(new[] { SettingGroupEnum.SiteNonScreen }, SettingGroupsLoaded);
            // The licence search is filtered by the id from the query, not by the default site.
            Assert.Equal(site, Sent<SearchModuleLicencesRequest>().EntityFilter.SiteLocationId);
        }

        [Fact]
        public void TheSystemSettingsAndIntegrationsAreLoaded()
        {
            // An empty system settings answer for the system settings edit screen.
            StandInServer.SetAnswer<GetSystemSettingUpdateRequest>(new SystemSettingUpdateResponse { Entity = new SystemSettingUpdateDTO { SystemSettings = new List<SystemSettingEditDTO>() } });
            Open<ISystemSettingEditViewModel>("SystemSettingEditView");
            Open<IScheduledTaskManagementViewModel>("ScheduledTaskManagementView", region: "MainRegion");
            Open<IExternalServiceManagementViewModel>("ExternalServiceManagementView", region: "MainRegion");
            Open<IScanValueModifierManagementViewModel>("ScanValueModifierManagementView", region: "MainRegion");
            Open<ITriggeredEventManagementViewModel>("TriggeredEventManagementView", region: "MainRegion");

            // The remaining system screens are each only checked for sending their request.
            Assert.NotNull(Sent<GetSystemSettingUpdateRequest>());
            Assert.NotNull(Sent<SearchScheduledTaskRequest>());
            Assert.NotNull(Sent<SearchExternalServiceRequest>());
            Assert.NotNull(Sent<SearchScanValueModifierRequest>());
            Assert.NotNull(Sent<SearchTriggeredEventRequest>());
        }
    }
}
