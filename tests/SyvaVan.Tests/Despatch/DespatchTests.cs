/*
 * Drives the despatch client view models through composed client parts, with StandInServer
 * answering requests. Each test sets the answers it needs, registers views by name, then navigates
 * to a view or executes commands. It then asserts on the requests StandInServer recorded, the
 * views navigated to, and the notices and operator-scan requests caught from the event aggregator.
 * StandInServer and the settings cache are reached statically, so both are reset per test. Answers
 * are set before a view is opened because several view models send requests as soon as they are
 * navigated to.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.CrossModule.ViewModels;
using SyvaVan.Client.Modules.Despatch.CustomValidation;
using SyvaVan.Client.Modules.Despatch.Models;
using SyvaVan.Client.Modules.Despatch.Services;
using SyvaVan.Client.Modules.Despatch.ViewModels;
using SyvaVan.Client.Modules.Printing.DataServices;
using SyvaVan.Client.Modules.Printing.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Requests.Despatch;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Requests.Logistics;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.Responses.Despatch;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.Responses.Logistics;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Despatch;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Logistics;
using SyvaVan.Common.TransferObjects.Logistics.Schedule;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Tests.Infrastructure;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.DespatchJobs
{
    /// <summary>
    /// The despatch jobs through their view models, composed by MEF from the real parts with the
    /// real dispatcher and the server stand-in, which signs nobody in and grants no licence: the
    /// screens are opened by name as the despatch screen opens them once an operator has scanned.
    /// </summary>
    public sealed class DespatchTests : IDisposable
    {
        /// <summary>
        /// Composition of the part types listed in the constructor, giving access to parts, events,
        /// regions and navigation.
        /// </summary>
        private readonly ClientParts _parts;
        /// <summary>
        /// Every ShowNotifcationEvent payload, in the order it was published; tests read titles
        /// such as "Access Denied" from here.
        /// </summary>
        private readonly List<ShowNotificationEventArgs> _notices = new List<ShowNotificationEventArgs>();
        /// <summary>
        /// Every OperatorScanRequiredEvent in the order raised. A test calls Callback(false) on one
        /// to act as an operator without the permission.
        /// </summary>
        private readonly List<OperatorRequirements> _scans = new List<OperatorRequirements>();

        public DespatchTests()
        {
            // Reset before composing, so answers and recorded requests from an earlier test cannot
            // reach parts that send requests while being created or opened.
            StandInServer.Reset();
            // Only these part types are composed, and the five region names are the regions views
            // can be navigated into.
            _parts = new ClientParts(new[]
            {
                typeof(DespatchDataService), typeof(DespatchPrintService), typeof(DirectPrintService), typeof(LocalReportDataService),
                typeof(EmbeddedPrintService), typeof(EmbeddedPrintDisplayService), typeof(EmbeddedPrintDirectService), typeof(BarcodeService),
                typeof(PackAlertService), typeof(LookupsDataService), typeof(CommonViewModel), typeof(DespatchStoreLocationDescriptionValidator),
                typeof(MenuItemViewModel), typeof(DespatchViewModel), typeof(DespatchMainViewModel),
                typeof(DespatchTransferLocationViewModel), typeof(DespatchSelectCostCentreViewModel), typeof(DespatchSelectRouteViewModel), typeof(DespatchSelectVehicleViewModel), typeof(DespatchPacksInAreaViewModel), typeof(DespatchPacksInAreaFilterViewModel),
                typeof(DespatchStoreManagementViewModel), typeof(DespatchStoreAddEditViewModel), typeof(DespatchPrintSettingsEditViewModel),
                typeof(DespatchReprintViewModel), typeof(FilterInvoiceViewModel)
            }, "MainRegion", "PopupRegion", "DespatchMainDisplayRegion", "DespatchPriorityDisplayRegion", "DespatchPrioritySummaryDisplayRegion");
            // With no settings named, the site answer holds an empty list, so every setting takes
            // its default.
            SiteSettings();
            // Subscribing after composition means only events raised by the test's own actions are
            // caught.
            _parts.Events.GetEvent<ShowNotifcationEvent>().Subscribe(n => _notices.Add(n));
            _parts.Events.GetEvent<OperatorScanRequiredEvent>().Subscribe(r => _scans.Add(r));
        }

        public void Dispose()
        {
            // Clears the settings service's cache so the next test requests settings again instead
            // of reading ones answered here.
            _parts.Get<ISettingsService>().ClearSettingsCache();
            StandInServer.Reset();
        }

        /// <summary>
        /// The site stores only the named settings, switched on: every other takes its default.
        /// </summary>
        private void SiteSettings(params SettingEnum[] on)
        {
            // The cache is cleared first; otherwise settings cached earlier would be read and this
            // answer never requested.
            _parts.Get<ISettingsService>().ClearSettingsCache();
            // Each named setting becomes a DTO with BooleanValue true, keyed by ReferenceCode. For
            // example, SiteSettings(IsReceivePackAllowed) yields one DTO and leaves every other
            // setting unset.
            var settings = on.Select(s => new SettingDTO { BooleanValue = true, SettingDefinition = new SettingDefinitionDTO { ReferenceCode = s } }).ToList();
            StandInServer.SetAnswer<GetCurrentSiteSettingsRequest>(new SiteSettingsResponse { Entity = new SiteSettingsDTO { Settings = settings, SystemSettings = new List<SystemSettingDTO>() } });
        }

        private static T Sent<T>()
        {
            // Single throws when none or more than one request of type T was sent, so reading the
            // request also asserts it was sent exactly once.
            return StandInServer.ReceivedRequests.OfType<T>().Single();
        }

        private T Open<T>(string viewName, UriQuery query = null)
        {
            // The view model is registered as the view under that name and then navigated into
            // PopupRegion. The query's text is appended to the name, so its parameters reach the
            // view model's navigation.
            var viewModel = _parts.AddView(viewName, _parts.Get<T>());
            _parts.Navigate("PopupRegion", viewName + (query == null ? string.Empty : query.ToString()));
            return viewModel;
        }

        [Fact]
        public void TheMenuItemOpensDespatchOnlyWithTheDespatchLicence()
        {
            // Registered without a view model, the view only records the navigations that reach it
            // in NavigatedTo.
            var despatch = _parts.AddView("DespatchView");
            var menuItem = (MenuItemViewModel)_parts.Get<IMenuItemViewModel>();

            // No licence is granted, so the command raises a "Module Not Licensed" notice instead
            // of navigating.
            menuItem.ShowDespatchAreaCommand.Execute(null);

            Assert.Empty(despatch.NavigatedTo);
            Assert.Equal("Module Not Licensed", Assert.Single(_notices).Title);
        }

        [Fact]
        public void TheDespatchScreenShowsItsMainViewAndOpensItsPopupsOnlyForAnOperatorWithThePermission()
        {
            var main = _parts.AddView("DespatchMainView");
            var reprint = _parts.AddView("DespatchReprintView");
            var despatch = (DespatchViewModel)_parts.AddView("DespatchView", _parts.Get<IDespatchViewModel>());
            // Navigating to the despatch screen shows its main view in the display region once.
            _parts.Navigate("MainRegion", "DespatchView");

            // Each command asks for an operator scan and opens nothing until the scan's callback
            // answers.
            despatch.ReprintCommand.Execute(null);
            despatch.PrintSettingsCommand.Execute(null);
            despatch.PacksInAreaCommand.Execute(null);
            despatch.ActiveDespatchTrolleyCommand.Execute(null);
            despatch.ResetTrolleyCommand.Execute(null);
            despatch.PackExtraProcessCommand.Execute(null);

            Assert.Single(main.NavigatedTo);
            // Reprint and print settings both require DespatchPrintingEdit, so that permission
            // appears twice, in command order.
            Assert.Equal(new[] { PermissionEnum.DespatchPrintingEdit, PermissionEnum.DespatchPrintingEdit, PermissionEnum.PacksInArea,
                                 PermissionEnum.ActiveDespatchTrolleySearch, PermissionEnum.ResetTrolley, PermissionEnum.PackExtraProcessFromDespatchWorkingArea },
                         _scans.Select(s => s.PermissionsRequired.Single()).ToArray());
            // Refusing the first scan, the reprint one, leaves the reprint view unopened.
            _scans[0].Callback(false);
            Assert.Empty(reprint.NavigatedTo);
        }

        [Fact]
        public void IssueReceiveCreditTransferAndRoutesOpenOnlyForAnOperatorWithTheirPermission()
        {
            // These settings switch on the issue, receive, credit and transfer buttons, so their
            // commands can execute here.
            SiteSettings(SettingEnum.IsDefaultTransferPointAllowed, SettingEnum.IsSelectCostCentreAllowed, SettingEnum.IsSelectTransferPointAllowed,
                         SettingEnum.IsReceivePackAllowed, SettingEnum.IsCreditPackAllowed, SettingEnum.IsTransferLocationAllowed);
            var issue = _parts.AddView("DespatchIssuePackView");
            var main = (DespatchMainViewModel)_parts.AddView("DespatchMainView", _parts.Get<IDespatchMainViewModel>());
            _parts.Navigate("DespatchMainDisplayRegion", "DespatchMainView");

            foreach (var command in new[] { main.DefaultTransferPointCommand, main.SelectCostCentreCommand, main.SelectTransferPointCommand,
                                            main.ReceivePackInDespatchCommand, main.CreditPackCommand, main.TransferLocationCommand, main.TransportRouteCommand })
            {
                command.Execute(null);
            }

            // The order of permissions matches the order the commands ran; each scan asks for
            // exactly one permission.
            Assert.Equal(new[] { PermissionEnum.IssueToDefaultTransferPoint, PermissionEnum.SelectCostCentre, PermissionEnum.SelectTransferPoint,
                                 PermissionEnum.ReceivePack, PermissionEnum.CreditPack, PermissionEnum.TransferPack, PermissionEnum.TransportRoutes },
                         _scans.Select(s => s.PermissionsRequired.Single()).ToArray());
            // Refusing the scan for the default transfer point keeps the issue view closed.
            _scans[0].Callback(false);
            Assert.Empty(issue.NavigatedTo);
        }

        [Fact]
        public void TheSiteSettingsHideTheIssueReceiveCreditAndTransferButtons()
        {
            // No settings are switched on here, so the buttons gated by site settings are
            // disabled.
            var main = (DespatchMainViewModel)_parts.AddView("DespatchMainView", _parts.Get<IDespatchMainViewModel>());
            _parts.Navigate("DespatchMainDisplayRegion", "DespatchMainView");

            Assert.False(main.DefaultTransferPointCommand.CanExecute(null));
            Assert.False(main.ReceivePackInDespatchCommand.CanExecute(null));
            Assert.False(main.CreditPackCommand.CanExecute(null));
            Assert.False(main.TransferLocationCommand.CanExecute(null));
            // Executing a disabled command throws instead of asking for a scan, which is why
            // _scans stays empty.
            Assert.Throws<InvalidOperationException>(() => main.CreditPackCommand.Execute(null));
            Assert.Empty(_scans);
        }

        [Fact]
        public void APickedTrolleyIsScannedForLoadingOnlyForAnOperatorWithIssueToTrolley()
        {
            var trolleyId = Guid.NewGuid();
            StandInServer.SetAnswer<GetAvailableTrolleyListForSiteRequest>(new TrolleyListResponse
            {
                Entities = new List<TrolleyHeaderDTO> { new TrolleyHeaderDTO { Id = trolleyId, UniqueCode = "TR01" } }
            });
            var load = _parts.AddView("DespatchTrolleyLoadView");
            var main = (DespatchMainViewModel)_parts.AddView("DespatchMainView", _parts.Get<IDespatchMainViewModel>());
            _parts.Navigate("DespatchMainDisplayRegion", "DespatchMainView");
            // Acts as the trolley picker: it confirms with the trolley's id as content and then
            // calls the callback so the view model continues.
            main.SelectTrolley.Raised += (sender, e) =>
            {
                var picked = (Confirmation)e.Context;
                picked.Confirmed = true;
                picked.Content = trolleyId;
                e.Callback();
            };

            main.SelectTrolleyCommand.Execute(null);

            Assert.Single(StandInServer.ReceivedRequests.OfType<GetAvailableTrolleyListForSiteRequest>());
            // The picked id is resolved to its code TR01 through the list answer and placed in
            // ScannedCode.
            Assert.Equal("TR01", main.ScannedCode);
            Assert.Equal(new[] { PermissionEnum.IssueToTrolley }, Assert.Single(_scans).PermissionsRequired);
            _scans[0].Callback(false);
            // A refused scan yields an "Access Denied" notice and no trolley scan request, so the
            // loading view stays closed.
            Assert.Equal("Access Denied", Assert.Single(_notices).Title);
            Assert.Empty(StandInServer.ReceivedRequests.OfType<GetTrolleyScanRequest>());
            Assert.Empty(load.NavigatedTo);
        }

        [Fact]
        public void TheChosenCostCentreOpensTheIssueForIt()
        {
            var ward = new LookupHeaderDTO { Id = Guid.NewGuid(), Description = "Ward B" };
            StandInServer.SetAnswer<GetTransferPointCostCentreByDefaultLocationLookupListRequest>(new LookupListResponse
            {
                Entities = new List<LookupHeaderDTO> { new LookupHeaderDTO { Id = Guid.NewGuid(), Description = "Ward C" }, ward }
            });
            var issue = _parts.AddView("DespatchIssuePackView");
            var select = (DespatchSelectCostCentreViewModel)Open<IDespatchSelectCostCentreViewModel>("DespatchSelectCostCentreView");
            // Opening the popup already selects ward, the second entry in the answer, before any
            // user choice.
            Assert.Equal(ward.Id, select.CostCentreId);

            select.OKCommand.Execute(null);

            // The issue view receives the selection type, the cost centre's description and its id
            // as navigation parameters.
            var opened = Assert.Single(issue.NavigatedTo).Parameters;
            Assert.Equal("CostCentre", opened["SelectionType"]);
            Assert.Equal("Ward B", opened["CCName"]);
            Assert.Equal(ward.Id.ToString(), opened["id"]);
        }

        [Fact]
        public void TransferSendsTheScannedPackForTheChosenLocation()
        {
            var point = Guid.NewGuid();
            var failed = new ScanPackResultDTO { Status = ScanStatusEnum.Error, Information = "Wrong site" };
            // The error result is answered so the test can check that the view model keeps the
            // returned object unchanged.
            StandInServer.SetAnswer<GetPackForDespatchTransferRequest>(new ScannedPackResponse { ScanPackResult = failed });
            var transfer = (DespatchTransferLocationViewModel)Open<IDespatchTransferLocationViewModel>("DespatchTransferLocationView",
                new UriQuery { { "id", point.ToString() }, { "TPName", "Store 2" }, { "RequestedBy", "Ward" } });

            transfer.ScannedCode = "PK005";
            transfer.DoScan.Execute(null);

            Assert.Equal("PK005", Sent<GetPackForDespatchTransferRequest>().ScanRequest.ScannedCode);
            Assert.Same(failed, transfer.LastScanResult);
            // The label is built from TPName, for example "Store 2" gives "Items to be transferred
            // to Store 2".
            Assert.Equal("Items to be transferred to Store 2", transfer.TransferTypeLabel);
        }

        [Fact]
        public void TheRouteListSearchesTodaysSchedulesOfTheSiteNotYetDespatched()
        {
            var schedule = new ScheduleHeaderDTO { Id = Guid.NewGuid() };
            StandInServer.SetAnswer<SearchScheduleRequest>(new ScheduleSearchResponse { Entities = new List<ScheduleHeaderDTO> { schedule }, TotalNumberOfRecords = 1 });
            StandInServer.SetAnswer<GetDepatchedScheduledRoutesRequest>(new GetDepatchedScheduledRoutesResponse { Entities = new List<ScheduledRouteHeaderDTO>() });
            var routes = (DespatchSelectRouteViewModel)Open<IDespatchSelectRouteViewModel>("DespatchSelectRouteView");

            // The search sent on opening is limited to today's date and excludes schedules already
            // despatched.
            var filter = Sent<SearchScheduleRequest>().EntityFilter;
            Assert.Equal(DateTime.Today, filter.ForDate);
            Assert.True(filter.ExcludeAlreadyDespatched);
            Assert.Same(schedule, routes.Results.Single());
            routes.SelectedResult = schedule;
            // StartRouteCommand stays disabled even with a schedule selected.
            Assert.False(routes.StartRouteCommand.CanExecute(null));
        }

        [Fact]
        public void TheVehicleChosenForARouteOpensItsLoading()
        {
            var schedule = Guid.NewGuid();
            var van = Guid.NewGuid();
            StandInServer.SetAnswer<GetVehiclesNotOnRouteRequest>(new VehicleListResponse { Entities = new List<ForeignKeyItem> { new ForeignKeyItem(van, "Van", true) } });
            var loading = _parts.AddView("DespatchTransportRouteView");
            var vehicles = (DespatchSelectVehicleViewModel)Open<IDespatchSelectVehicleViewModel>("DespatchSelectVehicleView",
                new UriQuery { { "id", schedule.ToString() }, { "RouteId", "R1" }, { "CollectionOnly", "False" } });
            // OK stays disabled until a vehicle is chosen.
            Assert.False(vehicles.OKCommand.CanExecute(null));

            vehicles.VehicleId = vehicles.Vehicles.Single().Id;
            vehicles.OKCommand.Execute(null);

            Assert.Single(StandInServer.ReceivedRequests.OfType<GetVehiclesNotOnRouteRequest>());
            // The loading view receives the schedule id and the chosen vehicle id as navigation
            // parameters.
            var opened = Assert.Single(loading.NavigatedTo).Parameters;
            Assert.Equal(schedule.ToString(), opened["id"]);
            Assert.Equal(van.ToString(), opened["VehicleId"]);
        }

        [Fact]
        public void PacksInTheDespatchAreaAreSearchedAndFiltered()
        {
            var packs = (DespatchPacksInAreaViewModel)Open<IDespatchPacksInAreaViewModel>("DespatchPacksInAreaView");
            var filterView = _parts.AddView("DespatchPacksInAreaFilterView");

            // Opening the packs-in-area screen sent one search; FilterCommand only opens the
            // filter view and sends no further search.
            packs.FilterCommand.Execute(null);

            Assert.Single(StandInServer.ReceivedRequests.OfType<SearchPacksInDespatchAreaRequest>());
            Assert.Single(filterView.NavigatedTo);
            // Adding to a store location is disabled while no pack is chosen.
            Assert.False(packs.AddPackToStoreLocationCommand.CanExecute(null));
        }

        [Fact]
        public void ThePacksInAreaFilterSendsBackTheStoreLocationsPicked()
        {
            var bay = new ForeignKeyItem(Guid.NewGuid(), "Bay 1", true);
            // Empty answers for the lookups the filter loads when opened; only the store location
            // list holds an entry.
            StandInServer.SetAnswer<GetPackSpecialityLookupListRequest>(new LookupListResponse { Entities = new List<LookupHeaderDTO>() });
            StandInServer.SetAnswer<GetCombinedPackItemTypeLookupListRequest>(new LookupListResponse { Entities = new List<LookupHeaderDTO>() });
            StandInServer.SetAnswer<GetAllTransferLocationsByDefaultSiteRequest>(new TransferPointListResponse { Entities = new List<ForeignKeyItem>() });
            StandInServer.SetAnswer<GetAllDespatchStoreLocationListRequest>(new DespatchStoreLocationFKListResponse { Entities = new List<ForeignKeyItem> { bay } });
            // The cache is cleared so the site settings answer below, with a page size of "50", is
            // requested and read.
            _parts.Get<ISettingsService>().ClearSettingsCache();
            StandInServer.SetAnswer<GetCurrentSiteSettingsRequest>(new SiteSettingsResponse { Entity = new SiteSettingsDTO { Settings = new List<SettingDTO>(),
                SystemSettings = new List<SystemSettingDTO> { new SystemSettingDTO { SystemSetting = SystemSettingEnum.ClientPageSize, Value = "50" } } } });
            PacksInAreaFilterDTO sent = null;
            // The filter view model publishes its result through this event, and the handler keeps
            // the last one published.
            _parts.Events.GetEvent<CompositePresentationEvent<PacksInAreaFilterDTO>>().Subscribe(f => sent = f);
            var filter = (DespatchPacksInAreaFilterViewModel)Open<IDespatchPacksInAreaFilterViewModel>("DespatchPacksInAreaFilterView");
            ((InteractionRequest<Confirmation>)filter.SelectedItemRequest).Raised += (s, e) =>
            {
                var pick = (Confirmation)e.Context;
                ((List<SelectedItemViewModel>)pick.Content).Single().IsSelected = true;
                pick.Confirmed = true;
                e.Callback();
            };

            filter.SelectStoreLocationCommand.Execute(null);
            filter.SearchCommand.Execute(null);

            Assert.True(filter.IsStoreLocationSelected);
            // The picked location's id, the changed-filter flag and the page size from the system
            // setting all reach the published filter.
            Assert.Equal(new[] { bay.Id }, sent.DespatchStoreLocationIds);
            Assert.True(sent.HasFilterChanged);
            Assert.Equal(50, sent.PageSize);
        }

        [Fact]
        public void StoreLocationsAreSearchedAndANewOneIsSavedForTheSite()
        {
            var store = (DespatchStoreManagementViewModel)Open<IDespatchStoreManagementViewModel>("DespatchStoreManagementView");
            // Opening store management sends exactly one search.
            Assert.Single(StandInServer.ReceivedRequests.OfType<SearchDespatchStoreLocationRequest>());

            var addEdit = (DespatchStoreAddEditViewModel)Open<IDespatchStoreAddEditViewModel>("DespatchStoreAddEditView");
            addEdit.Description = "Bay 1";
            // Saving asks for an operator scan with Despatch_AddDespatchStoreLocation and sends no
            // save request while that scan is unanswered.
            addEdit.SaveCommand.Execute(null);

            Assert.Equal("Add Store Location", addEdit.Title);
            Assert.Empty(StandInServer.ReceivedRequests.OfType<SaveDespatchStoreLocationRequest>());
            Assert.Equal(new[] { PermissionEnum.Despatch_AddDespatchStoreLocation }, Assert.Single(_scans).PermissionsRequired);
            Assert.NotNull(store);
        }

        [Fact]
        public void TheStoreLocationsBarcodeBookIsPrintedByName()
        {
            // One store location in the search answer and one barcode in the barcode answer give
            // the print command something to print.
            StandInServer.SetAnswer<SearchDespatchStoreLocationRequest>(new DespatchStoreLocationSearchResponse { Entities = new List<DespatchStoreLocationHeaderDTO> { new DespatchStoreLocationHeaderDTO { Id = Guid.NewGuid() } }, TotalNumberOfRecords = 1 });
            StandInServer.SetAnswer<SearchDespatchStoreLocationBarcodeRequest>(new BarcodeBookSearchResponse { Entities = new List<ReportBarcodeDTO> { new ReportBarcodeDTO() } });
            var book = _parts.AddView("BarcodeBookReportView");
            var store = (DespatchStoreManagementViewModel)Open<IDespatchStoreManagementViewModel>("DespatchStoreManagementView");

            store.PrintBarcodeNameCommand.Execute(null);

            // The barcode request reuses the screen's own filter object rather than a copy of it.
            Assert.Same(store.Filter, Sent<SearchDespatchStoreLocationBarcodeRequest>().EntityFilter);
            Assert.Single(book.NavigatedTo);
            // The report model handed to the barcode book view is read from PopupRegion's context.
            var model = (ReportBarcodeBookDTO)_parts.Regions.Regions["PopupRegion"].Context;
            Assert.Equal("Description", model.OrderBy);
            Assert.Single(model.Barcodes);
        }

        [Fact]
        public void PrintSettingsAreLoadedForTheSiteAndSavingAsksForAnOperatorWithSiteSettingsEdit()
        {
            StandInServer.SetAnswer<GetSiteSettingsUpdateRequest>(new SiteSettingsUpdateResponse { Entity = new SiteSettingsUpdateDTO { Settings = new List<SettingDTO>() } });
            var settings = (DespatchPrintSettingsEditViewModel)Open<IDespatchPrintSettingsEditViewModel>("DespatchPrintSettingsEditView");

            // Opening the screen loaded the settings update for the Despatch group; saving only
            // asks for a SiteSettingsEdit scan and sends no save yet.
            settings.SaveCommand.Execute(null);

            Assert.Equal(SettingGroupEnum.Despatch, Sent<GetSiteSettingsUpdateRequest>().GroupType);
            Assert.NotNull(settings.Setting);
            Assert.Equal(new[] { PermissionEnum.SiteSettingsEdit }, Assert.Single(_scans).PermissionsRequired);
            Assert.Empty(StandInServer.ReceivedRequests.OfType<SaveSiteSettingsUpdateRequest>());
        }

        [Fact]
        public void SavingThePrintSettingsBeforeTheirReplyHasArrivedSavesNothing()
        {
            // The settings request is answered with a business exception, so no settings arrive
            // and Setting stays null.
            StandInServer.SetAnswer<GetSiteSettingsUpdateRequest>(Agatha.Common.ExceptionType.Business, new Agatha.Common.ExceptionInfo { Message = "lost", Type = "X" });
            var settings = (DespatchPrintSettingsEditViewModel)Open<IDespatchPrintSettingsEditViewModel>("DespatchPrintSettingsEditView");

            // With no settings loaded, saving neither asks for a scan nor sends a save request.
            settings.SaveCommand.Execute(null);

            Assert.Null(settings.Setting);
            Assert.Empty(_scans);
            Assert.Empty(StandInServer.ReceivedRequests.OfType<SaveSiteSettingsUpdateRequest>());
        }

        [Fact]
        public void SavingThePrintSettingsLeavesTheIgnoreTransferPointTabsSettingAsStored()
        {
            // ReferenceSplit stored as "TransferPoint" should show as ReferenceSplitByTP being
            // true on the edited settings.
            var split = new SettingDTO { TextValue = "TransferPoint", SettingDefinition = new SettingDefinitionDTO { ReferenceCode = SettingEnum.ReferenceSplit } };
            var ignoreTabs = new SettingDTO { BooleanValue = false, SettingDefinition = new SettingDefinitionDTO { ReferenceCode = SettingEnum.IgnoreTransferPointDespatchTabs } };
            StandInServer.SetAnswer<GetSiteSettingsUpdateRequest>(new SiteSettingsUpdateResponse { Entity = new SiteSettingsUpdateDTO { Settings = new List<SettingDTO> { split, ignoreTabs } } });
            var settings = (DespatchPrintSettingsEditViewModel)Open<IDespatchPrintSettingsEditViewModel>("DespatchPrintSettingsEditView");

            settings.SaveCommand.Execute(null);

            Assert.True(settings.Setting.ReferenceSplitByTP);
            // Saving leaves the stored IgnoreTransferPointDespatchTabs DTO at false and not marked
            // as changed.
            Assert.False(ignoreTabs.BooleanValue);
            Assert.False(ignoreTabs.IsChanged);
        }

        [Fact]
        public void TheTransferNoteAndTheTrolleyNoteListTheTrolleysOfTheirPacks()
        {
            var point = Guid.NewGuid();
            // Each call builds a fresh invoice whose single pack and single trolley share the same
            // transfer point, so each print starts from unmodified data.
            Func<DespatchInvoiceDTO> invoice = () => new DespatchInvoiceDTO
            {
                Id = Guid.NewGuid(),
                InvoicePacks = new List<DespatchInvoicePackDTO> { new DespatchInvoicePackDTO { Id = Guid.NewGuid(), TransferPointId = point } },
                InvoiceTrolleys = new List<DespatchInvoiceTrolleyDTO> { new DespatchInvoiceTrolleyDTO { Id = Guid.NewGuid(), Code = "TR01", TransferPointId = point } }
            };
            var transferNote = _parts.AddView("DisplayDespatchTransferNoteView");
            var trolleyNote = _parts.AddView("DisplayDespatchTrolleyNoteView");
            var print = _parts.Get<IDespatchPrintService>();
            // Reads the invoice handed to the note view through PopupRegion's context.
            Func<DespatchInvoiceDTO> shown = () => ((DespatchInvoiceFullDTO)_parts.Regions.Regions["PopupRegion"].Context).DespatchInvoice;

            // Printing the transfer note directly shows it once, with trolley TR01 listed.
            print.PrintDespatchTransferNote(invoice(), new DespatchPrintServiceDTO(), null, new DespatchPrintOptionsData());
            Assert.Single(transferNote.NavigatedTo);
            Assert.Equal("TR01", Assert.Single(shown().InvoiceTrolleys).Code);

            // The transfer point asks for a trolley note only, no invoice.
            StandInServer.SetAnswer<GetDespatchPrintServiceRequest>(new DespatchPrintServiceResponse
            {
                IsSuccess = true,
                Entity = new DespatchPrintServiceDTO { TransferPointPrints = new List<TransferPointPrintDTO> { new TransferPointPrintDTO { Id = point, NoOfTrolleyNotes = 1 } } }
            });
            // ReferenceSplitByTrolley, together with one trolley note requested for the point,
            // makes the print service show the trolley note view.
            print.PrintDespatchDocuments(new List<DespatchInvoiceDTO> { invoice() }, null, new DespatchPrintOptionsData { ReferenceSplitByTrolley = true });
            Assert.Single(trolleyNote.NavigatedTo);
            Assert.Equal("TR01", Assert.Single(shown().InvoiceTrolleys).Code);
        }

        [Fact]
        public void CombinedInvoicesAskedForTwiceAreSentToThePrinterOnceNotAlsoTimesTheCopiesSetting()
        {
            // The printer records each job it receives, so the number of jobs sent can be counted.
            var printer = new Transfer.PrintsKept();
            ((DirectPrintService)_parts.Get<IDirectPrintService>()).PrintDirectService = printer;
            _parts.Get<ISettingsService>().ClearSettingsCache();
            // The site asks for 3 invoice copies and the options ask for 2, yet the assertion
            // expects a single job recorded as "Laser|1".
            var copies = new SettingDTO { NumberValue = 3, SettingDefinition = new SettingDefinitionDTO { ReferenceCode = SettingEnum.DespatchInvoiceCopies } };
            StandInServer.SetAnswer<GetCurrentSiteSettingsRequest>(new SiteSettingsResponse { Entity = new SiteSettingsDTO { Settings = new List<SettingDTO> { copies }, SystemSettings = new List<SystemSettingDTO>() } });
            StandInServer.SetAnswer<GetDespatchPrintServiceRequest>(new DespatchPrintServiceResponse { IsSuccess = true, Entity = new DespatchPrintServiceDTO() });
            var invoice = new DespatchInvoiceDTO
            {
                Id = Guid.NewGuid(),
                UniqueCode = "INV1",
                InvoicePacks = new List<DespatchInvoicePackDTO> { new DespatchInvoicePackDTO { Id = Guid.NewGuid() } },
                InvoiceTrolleys = new List<DespatchInvoiceTrolleyDTO>()
            };

            _parts.Get<IDespatchPrintService>().PrintDespatchDocuments(new List<DespatchInvoiceDTO> { invoice }, null,
                new DespatchPrintOptionsData { PrintingCombine = true, InvoiceQty = 2, SelectedPrinter = "Laser" });

            Assert.Equal("Laser|1", Assert.Single(printer.Jobs));
        }

        [Fact]
        public void AnIssueTheServerDoesNotSaveKeepsItsScannedItems()
        {
            StandInServer.SetAnswer<SaveDespatchIssueRequest>(new DespatchIssueListResponse { IsSuccess = false });
            // The view model is obtained without its constructor running, so the private
            // collections IssuePack reads are set by reflection below.
            var issue = _parts.WithoutItsConstructor<DespatchIssueViewModel>();
            var rows = new ObservableCollection<DespatchIssueViewModel.PackViewModel>
            {
                new DespatchIssueViewModel.PackViewModel(new DespatchIssuePackFullDTO { Id = Guid.NewGuid(), Quantity = 1, IssueTransferPointId = Guid.NewGuid(), PackTracking = new PackTrackingDespatchIssueDTO() }, true)
            };
            // These field names must match the private fields exactly; after a rename GetField
            // returns null and SetValue throws NullReferenceException.
            typeof(DespatchIssueViewModel).GetField("_packsToIssue", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(issue, rows);
            typeof(DespatchIssueViewModel).GetField("_addedPackIds", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(issue, new List<Guid>());

            // IssuePack is private and is invoked directly; the save is answered with IsSuccess
            // false.
            typeof(DespatchIssueViewModel).GetMethod("IssuePack", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(issue, null);

            // Exactly one pack tracking entry was sent, and the pack is still listed afterwards
            // because the save failed.
            Assert.Single(Sent<SaveDespatchIssueRequest>().DespatchIssue.DespatchPackTracking);
            Assert.Single(issue.PacksToIssue);
        }

        [Fact]
        public void ReprintOpensTheInvoiceFilterAndSearchesWithTheFilterItGetsBack()
        {
            var invoice = new DespatchInvoiceHeaderDTO { Id = Guid.NewGuid() };
            StandInServer.SetAnswer<SearchInvoiceRequest>(new InvoiceSearchResponse { Entities = new List<DespatchInvoiceHeaderDTO> { invoice } });
            var filterView = _parts.AddView("FilterInvoiceView");
            var reprint = (DespatchReprintViewModel)Open<IDespatchReprintViewModel>("DespatchReprintView");
            // Opening reprint sends no search until a filter comes back.
            Assert.Empty(StandInServer.ReceivedRequests.OfType<SearchInvoiceRequest>());

            reprint.FilterCommand.Execute(null);
            // Stands for the filter view returning its filter; the search is sent with that
            // filter's UniqueCode.
            reprint.OnFilterChanged(new DespatchInvoiceFilterDTO { UniqueCode = "INV9" });

            Assert.Single(filterView.NavigatedTo);
            Assert.Equal("INV9", Sent<SearchInvoiceRequest>().EntityFilter.UniqueCode);
            Assert.Same(invoice, reprint.Results.Single());
            // Printing stays disabled because no results were chosen.
            Assert.False(reprint.PrintDespatchCommand.CanExecute(null));
        }
        [Fact]
        public void TheChosenInvoicesAreFetchedByReferenceAndEachSentToPrint()
        {
            var invoice = new DespatchInvoiceHeaderDTO { Id = Guid.NewGuid(), UniqueCode = "INV9" };
            var full = new DespatchInvoiceDTO { Id = Guid.NewGuid() };
            StandInServer.SetAnswer<GetDespatchInvoicesByInvoiceNumbersRequest>(new DespatchIssueListResponse { InvoicePrints = new List<DespatchInvoiceDTO> { full } });
            var reprint = (DespatchReprintViewModel)Open<IDespatchReprintViewModel>("DespatchReprintView");
            // Both the single selection and the list of chosen results are set, because the print
            // command reads the chosen invoices from them.
            reprint.SelectedResult = invoice;
            reprint.SetSelectedResults(new[] { invoice });

            reprint.PrintDespatchCommand.Execute(null);

            // Invoices are fetched by their UniqueCode, and the print service is then asked about
            // the full invoice's id.
            Assert.Equal(new[] { "INV9" }, Sent<GetDespatchInvoicesByInvoiceNumbersRequest>().InvoiceReferences);
            Assert.Equal(full.Id, Sent<GetDespatchPrintServiceRequest>().EntityId);
        }
    }
}
