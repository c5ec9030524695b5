/*
 * Tests for the cross-module popup screens: reporting missing pack items and then editing,
 * removing or returning an item action, failing packs with a non-conformance, sending packs for or
 * returning them from external decontamination, and recording an extra process. CrossModuleScreens
 * composes the screens under test, resets the static StandInServer, and records the notices,
 * confirmations and operator scans the screens publish. Each test first sets canned answers with
 * StandInServer.SetAnswer, then opens a screen with Open, which navigates and so triggers the
 * screen's loading requests. It then reads what was sent with Sent or ReceivedRequests. Because no
 * published operator scan is granted, saves stop at the scan, and tests check that the save
 * request was never sent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Modules.CrossModule.Services;
using SyvaVan.Client.Modules.CrossModule.ViewModels;
using SyvaVan.Client.Modules.Printing.DataServices;
using SyvaVan.Client.Modules.Printing.Services;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Core;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Tests.Infrastructure;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.CrossModuleModule
{
    /// <summary>
    /// The cross-module screens under test composed by MEF from the real parts (with the module's
    /// data and print services), the server stand-in, and what the screens ask of the shell:
    /// notices, confirmations and operator scans (which nobody answers, so none is granted).
    /// </summary>
    internal sealed class CrossModuleScreens : IDisposable
    {
        /// <summary>
        /// Builds a fresh composition for one test: the caller's view models and services plus the
        /// module's data services, with settings and event capture in place before any screen is
        /// opened.
        /// </summary>
        public CrossModuleScreens(params Type[] parts)
        {
            // StandInServer is static, so answers and received requests left by an earlier test
            // would otherwise still be visible to this one.
            StandInServer.Reset();
            // The two data services are appended to every parts list, so a test names only the
            // screens and any print parts it needs.
            Parts = new ClientParts(parts.Concat(new[] { typeof(CrossModuleDataService), typeof(LookupsDataService) }).ToArray(), "PriorityDisplayRegion", "PrioritySummaryDisplayRegion");

            // The shell's popup region is an ItemsControl: popups stack, each staying active.
            Parts.Regions.Regions.Add(new AllActiveRegion { Name = "PopupRegion" });
            // Called with no switches, this answers the site settings request with empty lists, so
            // each screen starts with every setting missing until a test calls Settings again.
            Settings();
            // Each subscription only appends the event's payload to a list, so assertions can
            // count what a screen published and inspect its contents, such as an operator scan's
            // permissions.
            Parts.Events.GetEvent<ShowNotifcationEvent>().Subscribe(n => Notices.Add(n));
            Parts.Events.GetEvent<ShowConfirmationEvent>().Subscribe(c => Confirmations.Add(c));
            Parts.Events.GetEvent<OperatorScanRequiredEvent>().Subscribe(r => Scans.Add(r));
            Parts.Events.GetEvent<TheatreOperatorScanRequiredEvent>().Subscribe(r => TheatreScans.Add(r));
        }

        /// <summary>
        /// The printing module's parts the module's print service imports.
        /// </summary>
        public static readonly Type[] PrintParts =
        {
            typeof(CrossModulePrintService), typeof(DirectPrintService), typeof(LocalReportDataService), typeof(EmbeddedPrintService),
            typeof(EmbeddedPrintDisplayService), typeof(EmbeddedPrintDirectService), typeof(BarcodeService)
        };

        public ClientParts Parts { get; }

        /// <summary>
        /// The site's settings: the switches named are on, every other setting is missing.
        /// </summary>
        public void Settings(params SettingEnum[] switchedOn)
        {
            // An empty dictionary means no system settings are returned at all, not settings with
            // blank values.
            Settings(new Dictionary<SystemSettingEnum, string>(), switchedOn);
        }

        /// <summary>
        /// As Settings, with the system settings given.
        /// </summary>
        public void Settings(IDictionary<SystemSettingEnum, string> system, params SettingEnum[] switchedOn)
        {
            // Clearing the cache first makes the next settings read ask StandInServer again, so
            // the answer set below takes effect instead of one cached by an earlier read.
            Parts.Get<ISettingsService>().ClearSettingsCache();
            // Each switched-on enum becomes one SettingDTO with BooleanValue true keyed by its
            // reference code; for example Settings(a, b) yields two settings and no others.
            var settings = switchedOn.Select(s => new SettingDTO { BooleanValue = true, SettingDefinition = new SettingDefinitionDTO { ReferenceCode = s } }).ToList();
            // Each dictionary entry becomes one SystemSettingDTO carrying the key and its string
            // value unchanged.
            var systemSettings = system.Select(s => new SystemSettingDTO { SystemSetting = s.Key, Value = s.Value }).ToList();
            StandInServer.SetAnswer<GetCurrentSiteSettingsRequest>(new SiteSettingsResponse { Entity = new SiteSettingsDTO { Settings = settings, SystemSettings = systemSettings } });
        }

        public List<ShowNotificationEventArgs> Notices { get; } = new List<ShowNotificationEventArgs>();

        public List<ShowConfirmationEventArgs> Confirmations { get; } = new List<ShowConfirmationEventArgs>();

        public List<OperatorRequirements> Scans { get; } = new List<OperatorRequirements>();

        public List<OperatorRequirements> TheatreScans { get; } = new List<OperatorRequirements>();

        /// <summary>
        /// Exports the screen's view model under its view name and navigates the popup region to
        /// it, with the query and the region context the opener gives.
        /// </summary>
        public T Open<T>(string viewName, UriQuery query = null, object data = null, string region = "PopupRegion")
        {
            // Get resolves the composed view model, and AddView exports it under the view name so
            // the navigation below finds this same instance, which is returned for assertions.
            var screen = Parts.AddView(viewName, Parts.Get<T>());
            // The context is set before navigating so the screen can read it when navigated to, as
            // the non-conformance screen does with its NonConformanceBulkPackFailDTO.
            Parts.Regions.Regions[region].Context = data;
            // The query's text is appended to the view name, so parameters such as id and
            // LotNumber reach the screen's navigation context; with no query the bare view name is
            // used.
            Parts.Navigate(region, viewName + (query == null ? string.Empty : query.ToString()));
            return screen;
        }

        /// <summary>
        /// Navigates the popup region to a view already exported by Open.
        /// </summary>
        public void OpenAgain(string viewName, UriQuery query = null, object data = null)
        {
            // Only the context and navigation are repeated; no new view is exported, so the view
            // must already have been exported by Open.
            Parts.Regions.Regions["PopupRegion"].Context = data;
            Parts.Navigate("PopupRegion", viewName + (query == null ? string.Empty : query.ToString()));
        }

        public static T Sent<T>()
        {
            // Single throws when no request of that type, or more than one, was received, so every
            // use also asserts the screen sent exactly one such request.
            return StandInServer.ReceivedRequests.OfType<T>().Single();
        }

        public static PermissionEnum[] Permissions(OperatorRequirements scan)
        {
            // Copies the permissions into an array so tests can compare them with an expected
            // array using Assert.Equal.
            return scan.PermissionsRequired.ToArray();
        }

        public void Dispose()
        {
            // Clears the cached settings and the server state so nothing this test set up carries
            // into the next one.
            Parts.Get<ISettingsService>().ClearSettingsCache();
            StandInServer.Reset();
        }
    }

    /// <summary>
    /// Report missing items in a pack, then edit, remove or return an item action.
    /// </summary>
    public sealed class MissingItemsTests : IDisposable
    {
        /// <summary>
        /// The search view model is found by its full type name in the assembly that defines
        /// IMissingSearchResultViewModel, and is then composed like the other parts.
        /// </summary>
        private static readonly Type Search = typeof(IMissingSearchResultViewModel).Assembly.GetType("SyvaVan.Client.Modules.CrossModule.ViewModels.MissingSearchResultViewModel");

        /// <summary>
        /// xUnit creates a new test class instance for every test, so each test gets its own
        /// composition built from the print parts plus the five missing-item view models.
        /// </summary>
        private readonly CrossModuleScreens _screens = new CrossModuleScreens(CrossModuleScreens.PrintParts.Concat(new[]
        {
            Search, typeof(MissingPackDetailViewModel), typeof(EditItemViewModel), typeof(RemoveItemViewModel), typeof(ReturnItemViewModel)
        }).ToArray());

        public MissingItemsTests()
        {
            // Every test in this class gets one active repair service location; the remove test
            // checks that this list is requested.
            StandInServer.SetAnswer<GetAllRepairServiceLocationRequest>(new RepairServiceLocationListResponse { Entities = new List<ForeignKeyItem> { new ForeignKeyItem(Guid.NewGuid(), "Outside Repairs", true) } });
        }

        public void Dispose()
        {
            _screens.Dispose();
        }

        private static PackItemActionRecordDTO Missing(string reason)
        {
            // A Missing-type action record with a fresh id; two records made with the same reason
            // are what the pack detail screen groups into one row.
            return new PackItemActionRecordDTO { Id = Guid.NewGuid(), ItemActionType = RepairServiceTypeEnum.Missing, Reason = reason };
        }

        [Fact]
        public void ASingleFoundPackOpensItsDetailsWithTheLotTakenFromTheScannedCode()
        {
            // The pack's stored Lot is 3, while the scanned text carries a different lot after the
            // unique code.
            var pack = new PackHeaderDTO { Id = Guid.NewGuid(), UniqueCode = "TRAY0001", Lot = 3 };
            StandInServer.SetAnswer<SearchPackRequest>(new PackSearchResponse { Entities = new List<PackHeaderDTO> { pack } });
            // The details view is exported before searching, so the single result's navigation is
            // recorded on it.
            var details = _screens.Parts.AddView("MissingPackDetailView");
            var search = _screens.Open<IMissingSearchResultViewModel>("MissingSearchResultView");

            search.SearchText = "TRAY000100012";
            search.LocateRecordCommand.Execute(null);

            var filter = CrossModuleScreens.Sent<SearchPackRequest>().EntityFilter;
            Assert.Equal("TRAY000100012", filter.QuickFind);
            // The search filter asks only for packs that are not loaned out.
            Assert.False(filter.IsLoanedOut);
            var opened = details.NavigatedTo.Single().Parameters;
            Assert.Equal(pack.Id.ToString(), opened["id"]);
            // The expected "12" comes from the scanned text: after the unique code "TRAY0001" the
            // remainder is "00012", giving lot 12 rather than the pack's Lot of 3.
            Assert.Equal("12", opened["LotNumber"]);
        }

        [Fact]
        public void SearchNeedsTwoCharactersAndANoMatchSearchIsReported()
        {
            var search = _screens.Open<IMissingSearchResultViewModel>("MissingSearchResultView");
            search.SearchText = "T";
            // One character is below the two-character minimum, so the command is disabled.
            Assert.False(search.LocateRecordCommand.CanExecute(null));

            search.SearchText = "TR";
            // No SearchPackRequest answer is set here, so the two-character search finds nothing;
            // the screen reports this in a notice titled "Search" and leaves the missing-item
            // command disabled.
            search.LocateRecordCommand.Execute(null);

            Assert.Equal("Search", _screens.Notices.Single().Title);
            Assert.False(search.MissingItemCommand.CanExecute(null));
        }

        [Fact]
        public void PackDetailsGroupLikeActionRecordsAndMarkingAnItemMissingOpensTheRemovePopup()
        {
            var packId = Guid.NewGuid();
            var stockId = Guid.NewGuid();
            // Quantity 3 with MissingQuantity 2 and two identical Missing records lets the test
            // check both the derived quantity and the grouping.
            var item = new PackItemDTO
            {
                Id = Guid.NewGuid(), StockId = stockId, StockCode = "FORC1", Quantity = 3, MissingQuantity = 2, SortOrder = 5,
                ItemActionRecords = new List<PackItemActionRecordDTO> { Missing("lost"), Missing("lost") }
            };
            StandInServer.SetAnswer<PackForItemActionRequest>(new PackForItemActionResponse { Entity = new PackForItemActionDTO { Lot = 1, Items = new List<PackItemDTO> { item } } });
            // The remove popup view is exported first so the later navigation to it is recorded.
            var remove = _screens.Parts.AddView("RemoveItemView");

            var details = (MissingPackDetailViewModel)_screens.Open<IMissingPackDetailViewModel>("MissingPackDetailView", new UriQuery { { "id", packId.ToString() }, { "LotNumber", "7" } });

            Assert.Equal(packId, CrossModuleScreens.Sent<PackForItemActionRequest>().EntityId);
            // The loaded pack carries no comment, and the screen shows "none" in that case.
            Assert.Equal("none", details.Comment);
            var row = details.PackItemList.Single();
            // The shown sort order is 1 rather than the item's SortOrder of 5, since this is the
            // only row.
            Assert.Equal(1, row.SortOrder);
            // ActualQuantity is Quantity minus MissingQuantity: 3 - 2 = 1.
            Assert.Equal(1, row.ActualQuantity);
            var record = details.RecordList.Single();
            // The two "lost" Missing records collapse into one row with Quantity 2.
            Assert.Equal(2, record.Quantity);
            Assert.Equal("Item Missing", record.RecordActionText);

            details.SelectedItem = row;
            details.MissingItemCommand.Execute(null);

            var opened = remove.NavigatedTo.Single().Parameters;
            Assert.Equal(item.Id.ToString(), opened["id"]);
            // The lot from the details screen's query ("7") is passed on to the remove popup along
            // with the item id.
            Assert.Equal("7", opened["LotNumber"]);
        }

        [Fact]
        public void ClosingAPendingRecordAsksFirstAndOtherRecordsOpenTheReturnPopup()
        {
            var item = new PackItemDTO
            {
                Id = Guid.NewGuid(), StockId = Guid.NewGuid(), Quantity = 1,
                ItemActionRecords = new List<PackItemActionRecordDTO> { new PackItemActionRecordDTO { Id = Guid.NewGuid(), ItemActionType = RepairServiceTypeEnum.Pending }, Missing("lost") }
            };
            StandInServer.SetAnswer<PackForItemActionRequest>(new PackForItemActionResponse { Entity = new PackForItemActionDTO { Items = new List<PackItemDTO> { item } } });
            var returns = _screens.Parts.AddView("ReturnItemView");
            var details = (MissingPackDetailViewModel)_screens.Open<IMissingPackDetailViewModel>("MissingPackDetailView", new UriQuery { { "id", Guid.NewGuid().ToString() } });
            // The one Pending record counts toward PendingQuantity, giving 1.
            Assert.Equal(1, details.PackItemList.Single().PendingQuantity);

            // RecordList keeps the item's record order here: the Pending record first, the Missing
            // one second.
            details.SelectedRecord = details.RecordList[0];
            var asked = false;
            ((Microsoft.Practices.Prism.Interactivity.InteractionRequest.InteractionRequest<Microsoft.Practices.Prism.Interactivity.InteractionRequest.Confirmation>)details.MissingCommentRequest)
                .Raised += (s, e) => asked = true;
            // For a Pending record the screen raises the comment confirmation first; the handler
            // above never confirms or calls back, so no close request follows.
            details.ReturnItemCommand.Execute(null);
            Assert.True(asked);
            Assert.Empty(StandInServer.ReceivedRequests.OfType<ClosePendingItemActionRequest>());

            details.SelectedRecord = details.RecordList[1];
            // A non-pending record opens the return popup instead of asking for a comment.
            details.ReturnItemCommand.Execute(null);
            var opened = returns.NavigatedTo.Single().Parameters;
            Assert.Equal(item.ItemActionRecords[1].Id.ToString(), opened["id"]);
            // With one Missing record in its group, the most that can be returned is 1.
            Assert.Equal("1", opened["MaxQuantity"]);
        }

        [Fact]
        public void AnActionRecordsLabelIsPreviewedOnTheScreenPrinter()
        {
            var record = Missing("lost");
            var item = new PackItemDTO { Id = Guid.NewGuid(), StockId = Guid.NewGuid(), Quantity = 1, ItemActionRecords = new List<PackItemActionRecordDTO> { record } };
            StandInServer.SetAnswer<PackForItemActionRequest>(new PackForItemActionResponse { Entity = new PackForItemActionDTO { Items = new List<PackItemDTO> { item } } });
            var label = new SyvaVan.Common.TransferObjects.Report.ItemActionLabelDTO();
            StandInServer.SetAnswer<SyvaVan.Common.Requests.Report.GetItemActionLabelDataRequest>(new SyvaVan.Common.Responses.Report.ItemActionLabelDataResponse { IsSuccess = true, Entity = label });
            var preview = _screens.Parts.AddView("DisplayItemActionLabelView");
            var details = (MissingPackDetailViewModel)_screens.Open<IMissingPackDetailViewModel>("MissingPackDetailView", new UriQuery { { "id", Guid.NewGuid().ToString() } });
            // Printing is disabled until an action record is selected.
            Assert.False(details.PrintLabelCommand.CanExecute(null));

            details.SelectedRecord = details.RecordList.Single();
            details.PrintLabelCommand.Execute(null);

            // The label data is requested by the selected record's id, not by the item or pack id.
            Assert.Equal(record.Id, CrossModuleScreens.Sent<SyvaVan.Common.Requests.Report.GetItemActionLabelDataRequest>().EntityId);
            Assert.Single(preview.NavigatedTo);
            // The preview is shown once in the popup region, with the returned label as that
            // region's context.
            Assert.Same(label, _screens.Parts.Regions.Regions["PopupRegion"].Context);
        }

        [Fact]
        public void AReturnLoadsTheRecordForOneItemAndSendsIt()
        {
            var recordId = Guid.NewGuid();
            // The loaded record is active, with Quantity 4; the opener passes MaxQuantity 2.
            StandInServer.SetAnswer<GetItemForActionReturnRequest>(new ReturnItemResponse { Entity = new PackItemActionReturnDTO { Id = recordId, IsActive = true, Quantity = 4, Type = RepairServiceTypeEnum.Missing } });
            PackItemActionReturnDTO published = null;
            _screens.Parts.Events.GetEvent<Microsoft.Practices.Prism.Events.CompositePresentationEvent<PackItemActionReturnDTO>>().Subscribe(r => published = r);

            var screen = (ReturnItemViewModel)_screens.Open<IReturnItemViewModel>("ReturnItemView", new UriQuery { { "id", recordId.ToString() }, { "MaxQuantity", "2" } });

            Assert.Equal(recordId, CrossModuleScreens.Sent<GetItemForActionReturnRequest>().EntityId);
            // Whatever the loaded quantity (4) and the allowed maximum (2), the screen starts the
            // return at 1.
            Assert.Equal(1, screen.Model.Quantity);
            // The action text is the record type's name, here "Missing".
            Assert.Equal("Missing", screen.Action);

            screen.SaveCommand.Execute();

            // A return needs no operator scan: the screen's own model is sent at once, and the
            // screen is then removed from the popup region.
            Assert.Same(screen.Model, CrossModuleScreens.Sent<ReturnItemRequest>().Entity);
            Assert.Empty(_screens.Scans);
            Assert.DoesNotContain(screen, _screens.Parts.ViewsIn("PopupRegion"));
        }

        [Fact]
        public void ARecordChangedByAnotherOperatorIsReported()
        {
            // An inactive record is what the screen treats as changed elsewhere, and it reports it
            // with a "Data Error" notice.
            StandInServer.SetAnswer<GetItemForActionReturnRequest>(new ReturnItemResponse { Entity = new PackItemActionReturnDTO { IsActive = false } });

            _screens.Open<IReturnItemViewModel>("ReturnItemView", new UriQuery { { "id", Guid.NewGuid().ToString() } });

            Assert.Equal("Data Error", _screens.Notices.Single().Title);
        }

        [Fact]
        public void RemovingAnItemOffersTheActionsAndLocationsAndNeedsAnOperatorWhoMayRemoveStock()
        {
            var itemId = Guid.NewGuid();
            // Two can be removed and one is proposed for removal.
            StandInServer.SetAnswer<GetItemForActionRemoveRequest>(new RemoveItemResponse { Entity = new PackItemActionRemoveDTO { Id = itemId, Quantity = 2, RemovableQuantity = 2, QuantityToRemove = 1 } });

            var screen = (RemoveItemViewModel)_screens.Open<IRemoveItemViewModel>("RemoveItemView", new UriQuery { { "id", itemId.ToString() }, { "LotNumber", "7" } });

            Assert.Equal(itemId, CrossModuleScreens.Sent<GetItemForActionRemoveRequest>().EntityId);
            Assert.Single(StandInServer.ReceivedRequests.OfType<SyvaVan.Common.Requests.Admin.GetAllRepairServiceLocationRequest>());
            // The four action types are offered in this fixed order, and repair service locations
            // are fetched once while the screen loads.
            Assert.Equal(new[] { "Missing", "Repair", "Service", "Pending" }, screen.ActionList.Select(a => a.Code));
            // Saving is refused until an action type is chosen.
            Assert.False(screen.CanSave());

            screen.SelectedActionType = screen.ActionList.First();
            // Choosing the first action, "Missing", sets the model's type to match.
            Assert.Equal(RepairServiceTypeEnum.Missing, screen.Model.Type);
            screen.SaveCommand.Execute();

            // Saving asks for an operator holding just CanRemoveStock; since that scan is never
            // granted, no remove request is sent.
            Assert.Equal(new[] { PermissionEnum.CanRemoveStock }, CrossModuleScreens.Permissions(_screens.Scans.Single()));
            Assert.Empty(StandInServer.ReceivedRequests.OfType<RemoveItemRequest>());
        }

        [Fact]
        public void EditingAPendingActionSelectsItAndNeedsAnOperatorWhoManagesStock()
        {
            var recordId = Guid.NewGuid();
            // The loaded action is Pending with a reason.
            StandInServer.SetAnswer<GetItemForActionEditRequest>(new EditItemResponse { Entity = new PackItemActionEditDTO { Id = recordId, Type = RepairServiceTypeEnum.Pending, Reason = "check" } });

            var screen = (EditItemViewModel)_screens.Open<IEditItemViewModel>("EditItemView", new UriQuery { { "id", recordId.ToString() } });

            Assert.Equal(recordId, CrossModuleScreens.Sent<GetItemForActionEditRequest>().EntityId);
            // The loaded Pending type both sets IsPending and preselects the "Pending" action.
            Assert.True(screen.IsPending);
            Assert.Equal("Pending", screen.SelectedActionType.Code);
            screen.SaveCommand.Execute();

            // Editing needs an operator with ManageCSSDStock; since that scan is not granted, the
            // edit request is not sent.
            Assert.Equal(new[] { PermissionEnum.ManageCSSDStock }, CrossModuleScreens.Permissions(_screens.Scans.Single()));
            Assert.Empty(StandInServer.ReceivedRequests.OfType<EditItemRequest>());
        }
    }

    /// <summary>
    /// Fail a pack with a non-conformance in bulk (opened by the wash and autoclave unload
    /// screens, so a module is active), and send a pack for external decontamination or take it
    /// back.
    /// </summary>
    public sealed class PackFailAndDeconTests : IDisposable
    {
        /// <summary>
        /// These screens need no printing parts, so only the four view models are added to the
        /// module's data services.
        /// </summary>
        private readonly CrossModuleScreens _screens = new CrossModuleScreens(
            typeof(NonConformanceBulkPackFailViewModel), typeof(ExternalDeconSendViewModel), typeof(ExternalDeconReturnViewModel), typeof(PackExtraProcessViewModel));

        public PackFailAndDeconTests()
        {
            // Reason, root cause, action status and operator lists are answered empty so the
            // screens' lookups succeed with nothing to offer.
            StandInServer.SetAnswer<GetNonConformanceModuleReasonRequest>(new NonConformanceReasonListResponse { Entities = new List<ForeignKeyItem>() });
            StandInServer.SetAnswer<GetNCRootCauseLookupListRequest>(new LookupListResponse { Entities = new List<LookupHeaderDTO>() });
            StandInServer.SetAnswer<GetNCActionStatusLookupListRequest>(new LookupListResponse { Entities = new List<LookupHeaderDTO>() });
            StandInServer.SetAnswer<GetAllOperatorRequest>(new OperatorListResponse { Entities = new List<ForeignKeyItem>() });
            // Transfer points are answered in the order "Theatres", "Decon Ltd"; the send test
            // expects them listed alphabetically.
            StandInServer.SetAnswer<GetAllTransferPointRequest>(new TransferPointListResponse { Entities = new List<ForeignKeyItem> { new ForeignKeyItem(Guid.NewGuid(), "Theatres", true), new ForeignKeyItem(Guid.NewGuid(), "Decon Ltd", true) } });
        }

        public void Dispose()
        {
            _screens.Dispose();
        }

        [Fact]
        public void FailingOnePackListsItsTrackedItemsAndTakesAScannedReason()
        {
            // Marking the autoclave module loaded gives the screen an active module, which the
            // reason scan request later carries.
            _screens.Parts.Authorization.OnModuleLoaded(ModuleEnum.Autoclave);
            var packId = Guid.NewGuid();
            // One GIAI-tracked line and one plain item line make up the pack's contents.
            StandInServer.SetAnswer<GetPackHeaderWithContentsRequest>(new PackHeaderWithContentsResponse
            {
                Entity = new PackHeaderDTO { Id = packId, UniqueCode = "TRAY0001" },
                PackItems = new List<PackItemHeaderDTO> { new PackItemHeaderDTO { LineType = PackItemLineTypeEnum.GIAI, GIAI = "G1" }, new PackItemHeaderDTO { LineType = PackItemLineTypeEnum.Item } }
            });
            var reason = new NonConformanceReasonHeaderDTO { Id = Guid.NewGuid(), UniqueCode = "DAMAGED" };
            StandInServer.SetAnswer<ScanReasonForNonConformanceRequest>(new ScannedNonConformanceReasonResponse
            {
                ScanReasonResult = new ScanNonConformanceReasonResultDTO { Status = ScanStatusEnum.Success, NonConformanceReason = reason, Information = "Damaged" }
            });

            // No query is given; the pack to fail and its module arrive as the popup region's
            // context.
            var screen = (NonConformanceBulkPackFailViewModel)_screens.Open<INonConformanceBulkPackFailViewModel>("NonConformanceBulkPackFailView", null,
                new NonConformanceBulkPackFailDTO { PackId = packId, ModuleReference = ModuleEnum.Autoclave });

            Assert.Equal(packId, CrossModuleScreens.Sent<GetPackHeaderWithContentsRequest>().EntityId);
            Assert.Equal("Add non-conformance", screen.Title);
            Assert.Equal("TRAY0001", screen.PackUniqueCode);
            // A single pack with contents makes the pack item choice available.
            Assert.True(screen.PackItemsCommand.CanExecute(null));

            screen.ReasonCode = "damaged";
            screen.DoReasonScan.Execute(null);

            var scan = CrossModuleScreens.Sent<ScanReasonForNonConformanceRequest>();
            // The reason typed as "damaged" is sent upper-cased, together with the module from the
            // context.
            Assert.Equal("DAMAGED", scan.ScannedCode);
            Assert.Equal(ModuleEnum.Autoclave, scan.Module);
            // A successful scan puts the returned reason's id in the model and shows its
            // information text.
            Assert.Equal(reason.Id, screen.Model.NonConformanceReasonId);
            Assert.Equal("Damaged", screen.ReasonResult);
            Assert.False(screen.CanSave());
        }

        [Fact]
        public void FailingAllPacksLoadsNoContentsAndABlankReasonIsNotScanned()
        {
            // The wash area module is loaded so a module is active for this screen too.
            _screens.Parts.Authorization.OnModuleLoaded(ModuleEnum.WashArea);
            bool? saved = null;
            _screens.Parts.Events.GetEvent<SyvaVan.Client.Modules.CrossModule.Events.PackNonConformanceForFailEvent>().Subscribe(s => saved = s);

            // FailAll with a parent id and no pack id puts the screen in bulk mode.
            var screen = (NonConformanceBulkPackFailViewModel)_screens.Open<INonConformanceBulkPackFailViewModel>("NonConformanceBulkPackFailView", null,
                new NonConformanceBulkPackFailDTO { ParentId = Guid.NewGuid(), FailAll = true });
            screen.ReasonCode = "  ";
            // A reason of only spaces is treated as blank, so nothing is sent to be scanned.
            screen.DoReasonScan.Execute(null);

            Assert.True(screen.IsFailAll);
            Assert.Equal("Bulk add non-conformance", screen.Title);
            // In bulk mode no single pack is loaded, so pack contents are never requested and the
            // pack item choice is disabled.
            Assert.False(screen.PackItemsCommand.CanExecute(null));
            Assert.Empty(StandInServer.ReceivedRequests.OfType<GetPackHeaderWithContentsRequest>());
            Assert.Empty(StandInServer.ReceivedRequests.OfType<ScanReasonForNonConformanceRequest>());

            screen.GoBackCommand.Execute(null);
            // Going back publishes the fail event with false, so saved is false rather than still
            // null.
            Assert.False(saved);
        }

        [Fact]
        public void AReasonChosenFromTheListIsLookedUpAndAPackItemChoiceIsKept()
        {
            _screens.Parts.Authorization.OnModuleLoaded(ModuleEnum.Autoclave);
            var reasonId = Guid.NewGuid();
            StandInServer.SetAnswer<GetNonConformanceReasonRequest>(new NonConformanceReasonResponse { Entity = new NonConformanceReasonFullDTO { Id = reasonId, UniqueCode = "WET", Description = "Wet pack" } });
            StandInServer.SetAnswer<GetPackHeaderWithContentsRequest>(new PackHeaderWithContentsResponse
            {
                Entity = new PackHeaderDTO(),
                PackItems = new List<PackItemHeaderDTO> { new PackItemHeaderDTO { LineType = PackItemLineTypeEnum.GIAI, GIAI = "G1" } }
            });
            // Only a pack id is given, so the pack's contents are loaded, and the item choice can
            // list them.
            var screen = (NonConformanceBulkPackFailViewModel)_screens.Open<INonConformanceBulkPackFailViewModel>("NonConformanceBulkPackFailView", null,
                new NonConformanceBulkPackFailDTO { PackId = Guid.NewGuid() });
            ((InteractionRequest<Confirmation>)screen.SelectReasonRequest).Raised += (s, e) =>
            {
                var choice = (Confirmation)e.Context;
                choice.Confirmed = true;
                choice.Content = reasonId;
                // Confirming with the reason id as content and then calling back lets the screen
                // go on to look the reason up.
                e.Callback();
            };
            List<NonConformancePackItemDTO> offered = null;
            ((InteractionRequest<Confirmation>)screen.SelectPackItemRequest).Raised += (s, e) =>
            {
                var choice = (Confirmation)e.Context;
                // The screen offers its pack items as a list of NonConformancePackItemDTO; the
                // handler selects the only one and confirms.
                offered = (List<NonConformancePackItemDTO>)choice.Content;
                offered.Single().IsSelected = true;
                choice.Confirmed = true;
                e.Callback();
            };

            screen.SelectReasonCommand.Execute(null);
            screen.PackItemsCommand.Execute(null);

            Assert.Equal(reasonId, CrossModuleScreens.Sent<GetNonConformanceReasonRequest>().EntityId);
            // The chosen reason's code and description replace the reason code and result text, as
            // a scan would.
            Assert.Equal("WET", screen.ReasonCode);
            Assert.Equal("Wet pack", screen.ReasonResult);
            // Only the GIAI line was loaded, and it is offered with its GIAI value.
            Assert.Equal("G1", offered.Single().PackItemGIAI);
        }

        [Fact]
        public void SendingForExternalDeconOffersTheTransferPointsAndNeedsAnOperatorWhoMaySend()
        {
            var packId = Guid.NewGuid();
            // The pack is answered with its unique code; the lot from the query is not asserted.
            StandInServer.SetAnswer<GetPackForExternalDeconRequest>(new PackExternalDeconResponse { Entity = new PackExternalDeconDTO { Id = packId, PackId = packId, UniqueCode = "TRAY0001" } });

            var screen = (ExternalDeconSendViewModel)_screens.Open<IExternalDeconSendViewModel>("ExternalDeconSendView", new UriQuery { { "id", packId.ToString() }, { "LotNumber", "3" } });

            Assert.Equal(packId, CrossModuleScreens.Sent<GetPackForExternalDeconRequest>().EntityId);
            Assert.Equal("TRAY0001", screen.UniqueCode);
            Assert.Equal(new[] { "Decon Ltd", "Theatres" }, screen.TransferPoints.Select(t => t.Description));

            // A 251-character comment is rejected before any operator scan is asked for.
            screen.SendComment = new string('x', 251);
            screen.SaveCommand.Execute();
            Assert.Empty(_screens.Scans);

            screen.SendComment = "to Decon Ltd";
            screen.SaveCommand.Execute();
            // With a shorter comment, saving asks for an operator holding EditExternalDecon, and
            // without that scan nothing is saved.
            Assert.Equal(new[] { PermissionEnum.EditExternalDecon }, CrossModuleScreens.Permissions(_screens.Scans.Single()));
            Assert.Empty(StandInServer.ReceivedRequests.OfType<SavePackForExternalDeconRequest>());
        }

        [Fact]
        public void AReturnFromExternalDeconIsAskedForAsOneAndNeedsAnOperatorWhoManagesDecon()
        {
            var packId = Guid.NewGuid();
            // The answer names the transfer point the pack was sent to, which the screen shows.
            StandInServer.SetAnswer<GetPackForExternalDeconRequest>(new PackExternalDeconResponse { Entity = new PackExternalDeconDTO { Id = packId, TransferPointName = "Decon Ltd" } });

            var screen = (ExternalDeconReturnViewModel)_screens.Open<IExternalDeconReturnViewModel>("ExternalDeconReturnView", new UriQuery { { "id", packId.ToString() } });

            // Both the load request and the loaded model are marked as a return from external
            // decon.
            Assert.True(CrossModuleScreens.Sent<GetPackForExternalDeconRequest>().IsReturnFromExternalDecon);
            Assert.True(screen.Model.IsReturnFromExternalDecon);
            Assert.Equal("Decon Ltd", screen.TransferPointName);

            screen.SaveCommand.Execute();

            // Saving a return needs an operator with ManageDecon.
            Assert.Equal(new[] { PermissionEnum.ManageDecon }, CrossModuleScreens.Permissions(_screens.Scans.Single()));
        }

        [Fact]
        public void AnExtraProcessLoadsThePackOffersTheActionsWithTheDefaultChosenAndNeedsAnOperatorWhoMayEditIt()
        {
            var packId = Guid.NewGuid();
            // "Rinse" is marked as the default action.
            var rinse = new LookupHeaderDTO { Id = Guid.NewGuid(), Description = "Rinse", IsDefault = true };
            StandInServer.SetAnswer<GetPackForExtraProcessRequest>(new PackExtraProcessResponse { Entity = new PackExtraProcessDTO { PackId = packId, UniqueCode = "TRAY0001" } });
            // Actions are answered as "Dry" then "Rinse".
            StandInServer.SetAnswer<GetPackExtraProcessActionListRequest>(new LookupListResponse { Entities = new List<LookupHeaderDTO> { new LookupHeaderDTO { Id = Guid.NewGuid(), Description = "Dry" }, rinse } });

            var screen = (PackExtraProcessViewModel)_screens.Open<IPackExtraProcessViewModel>("PackExtraProcessView", new UriQuery { { "id", packId.ToString() } });

            Assert.Equal(packId, CrossModuleScreens.Sent<GetPackForExtraProcessRequest>().EntityId);
            Assert.Equal("TRAY0001", screen.UniqueCode);
            // Actions keep the server's order, and the default one, "Rinse", is chosen in the
            // model even though it is not first.
            Assert.Equal(new[] { "Dry", "Rinse" }, screen.ExtraProcessActions.Select(a => a.Description));
            Assert.Equal(rinse.Id, screen.Model.ExtraProcessActionId);

            screen.SaveCommand.Execute();
            // Saving needs PackExtraProcessEdit; without a granted scan the save request is never
            // sent.
            Assert.Equal(new[] { PermissionEnum.PackExtraProcessEdit }, CrossModuleScreens.Permissions(_screens.Scans.Single()));
            Assert.Empty(StandInServer.ReceivedRequests.OfType<SavePackExtraProcessRequest>());
        }
    }
}
