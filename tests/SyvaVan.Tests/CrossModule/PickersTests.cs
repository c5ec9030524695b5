/*
 * Tests the shared lookup pickers and the quick scan prompt. Each is opened through a
 * CrossModuleScreens harness with navigation parameters and a caller's filter object, then driven
 * through SearchText, LocateRecordCommand, SelectedResult and a pick or cancel command. Answers
 * are set per request type on StandInServer, and the last request of that type is read back to
 * check which criteria were sent. Choices come back on the harness's Prism event aggregator:
 * Chosen records every payload in _chosen, so a cancel appears as a null entry and an empty list
 * means nothing was published. Searches that find nothing are checked through the notices the
 * harness collects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Events;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Modules.CrossModule.ViewModels;
using SyvaVan.Common.Requests.Despatch;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Requests.Stock;
using SyvaVan.Common.Responses.Despatch;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.Responses.Stock;
using SyvaVan.Common.TransferObjects.Despatch;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Stock;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.CrossModuleModule
{
    /// <summary>
    /// The shared pickers other screens open for a pack, trolley, supplier or item header, and
    /// the quick scan prompt; each hands its choice back through an event (null when cancelled).
    /// </summary>
    public sealed class PickersTests : IDisposable
    {
        /// <summary>
        /// The concrete header search view model is found by its full name in its interface's
        /// assembly, and is null if no type has that name.
        /// </summary>
        private static readonly Type HeaderSearch = typeof(IPackItemHeaderSearchViewModel).Assembly.GetType("SyvaVan.Client.Modules.CrossModule.ViewModels.PackItemHeaderSearchViewModel");

        /// <summary>
        /// Nine view models are built: the pack, trolley, supplier, stock, store location, stock
        /// item and manufacturer pickers, plus the quick scan and the header search.
        /// </summary>
        private readonly CrossModuleScreens _screens = new CrossModuleScreens(
            typeof(ScanPackLookUpViewModel), typeof(ScanTrolleyLookUpViewModel), typeof(ScanStockSupplierLookUpViewModel), typeof(QuickScanViewModel), HeaderSearch,
            typeof(ScanStockLookUpViewModel), typeof(ScanStoreLocationLookUpViewModel), typeof(ScanStockItemLookUpViewModel), typeof(ScanStockManufacturerLookUpViewModel));

        /// <summary>
        /// Holds payloads in publish order, nulls included, because several tests assert the exact
        /// sequence.
        /// </summary>
        private readonly List<object> _chosen = new List<object>();

        public void Dispose()
        {
            _screens.Dispose();
        }

        /// <summary>
        /// Subscribes to the generic event for payload type T, so only choices published with
        /// exactly that type are caught. It has to run before the picker publishes, because Prism
        /// delivers only to existing subscribers.
        /// </summary>
        private void Chosen<T>()
        {
            _screens.Parts.Events.GetEvent<CompositePresentationEvent<T>>().Subscribe(c => _chosen.Add(c));
        }

        [Fact]
        public void ThePackFoundForAScannedCodeAndLotIsHandedBackWithTheCallersCriteriaSent()
        {
            var pack = new PackScanLookUpResultDTO { Id = Guid.NewGuid(), UniqueCode = "TRAY0001" };
            // One pack is returned, and a single result is handed back as soon as the search runs,
            // with no selection or ScanPackCommand.
            StandInServer.SetAnswer<ScanPackLookUpViewRequest>(new PackScanLookupResponse { Entities = new List<PackScanLookUpResultDTO> { pack } });
            Chosen<ScanPackLookUpResultDTO>();
            var added = new List<Guid> { Guid.NewGuid() };
            // The third argument is the caller's criteria object, which the picker is expected to
            // copy into its request filter.
            var picker = (ScanPackLookUpViewModel)_screens.Open<IScanPackLookUpViewModel>("ScanPackLookUpView",
                new UriQuery { { "FromFunction", "NonConformance" } }, new ScanPackLookUpFilterDTO { IsTrackable = true, AddedPackIds = added });

            // The text is TRAY0001 followed by 00042. The test expects the whole text sent as
            // SearchText and lot 42 on the handed-back result.
            picker.SearchText = "TRAY000100042";
            picker.LocateRecordCommand.Execute(null);

            var filter = CrossModuleScreens.Sent<ScanPackLookUpViewRequest>().EntityFilter;
            Assert.Equal("TRAY000100042", filter.SearchText);
            Assert.True(filter.IsTrackable);
            // The test requires the same list instance the caller passed, not a copy.
            Assert.Same(added, filter.AddedPackIds);
            var chosen = (ScanPackLookUpResultDTO)_chosen.Single();
            Assert.Equal("TRAY0001", chosen.UniqueCode);
            Assert.Equal(42, chosen.LotNumber);
            // After handing back, the picker is closed from the popup region.
            Assert.DoesNotContain(picker, _screens.Parts.ViewsIn("PopupRegion"));
        }

        [Fact]
        public void FromTheBookingModuleAPackOpensItsScheduleAndNothingIsHandedBack()
        {
            var pack = new PackScanLookUpResultDTO { Id = Guid.NewGuid(), UniqueCode = "TRAY0001" };
            StandInServer.SetAnswer<ScanPackLookUpViewRequest>(new PackScanLookupResponse { Entities = new List<PackScanLookUpResultDTO> { pack } });
            Chosen<ScanPackLookUpResultDTO>();
            var schedule = _screens.Parts.AddView("BookingPackScheduleView");
            var picker = (ScanPackLookUpViewModel)_screens.Open<IScanPackLookUpViewModel>("ScanPackLookUpView",
                new UriQuery { { "FromFunction", "BookingModule" } }, new ScanPackLookUpFilterDTO());
            // Opened from BookingModule, the picker hides its OK button.
            Assert.True(picker.IsHideOKButton);

            picker.SearchText = "TRAY0001";
            picker.LocateRecordCommand.Execute(null);
            // In this mode, a single result does not navigate or hand back when the search runs.
            Assert.Empty(schedule.NavigatedTo);

            picker.SelectedResult = picker.Results.Single();
            picker.ScanPackCommand.Execute(null);
            // Only ScanPackCommand on a selected row opens the schedule, with the pack id as the
            // id parameter.
            Assert.Equal(pack.Id.ToString(), schedule.NavigatedTo.Single().Parameters["id"]);

            picker.CancelCommand.Execute(null);
            // Neither the scan nor the cancel publishes a pack in this mode.
            Assert.Empty(_chosen);
        }

        [Fact]
        public void APackSearchFindingNothingIsReportedAndACancelHandsBackNothing()
        {
            Chosen<ScanPackLookUpResultDTO>();
            // The picker is opened with no navigation parameters, only an empty filter.
            var picker = (ScanPackLookUpViewModel)_screens.Open<IScanPackLookUpViewModel>("ScanPackLookUpView", null, new ScanPackLookUpFilterDTO());
            picker.SearchText = "T";
            // One character keeps the locate command disabled.
            Assert.False(picker.LocateRecordCommand.CanExecute(null));

            picker.SearchText = "TRAY9";
            picker.LocateRecordCommand.Execute(null);
            // No answer is set for this request type, and the expected result is a notice titled
            // Search Results.
            Assert.Equal("Search Results", _screens.Notices.Single().Title);

            picker.CancelCommand.Execute(null);
            // Cancel publishes null, so the list holds exactly one null entry.
            Assert.Null(_chosen.Single());
        }

        [Fact]
        public void AChosenTrolleyIsHandedBackAsAScannedTrolley()
        {
            var trolley = new TrolleyHeaderDTO { Id = Guid.NewGuid(), UniqueCode = "TROL01" };
            StandInServer.SetAnswer<SearchTrolleyRequest>(new TrolleySearchResponse { Entities = new List<TrolleyHeaderDTO> { trolley } });
            ScanPackLookUpResultDTO scanned = null;
            // TrolleyScannedEvent carries a ScanPackLookUpResultDTO, not the TrolleyHeaderDTO that
            // was found, so the picker is expected to copy the Id and UniqueCode across.
            _screens.Parts.Events.GetEvent<TrolleyScannedEvent>().Subscribe(t => scanned = t);
            var picker = (ScanTrolleyLookUpViewModel)_screens.Open<IScanTrolleyLookUpViewModel>("ScanTrolleyLookUpView", null, new TrolleyFilterDTO { IncludeInactive = false });

            picker.SearchText = "TROL";
            picker.LocateRecordCommand.Execute(null);
            picker.SelectedResult = picker.Results.Single();
            // Unlike the pack picker, nothing is handed back until a row is chosen and
            // ScanTrolleyCommand runs.
            picker.ScanTrolleyCommand.Execute(null);

            Assert.Equal("TROL", CrossModuleScreens.Sent<SearchTrolleyRequest>().EntityFilter.SearchText);
            Assert.Equal(trolley.Id, scanned.Id);
            Assert.Equal("TROL01", scanned.UniqueCode);
            // A successful pick raises no notice.
            Assert.Empty(_screens.Notices);
        }

        [Fact]
        public void ATrolleySearchFindingNothingIsReported()
        {
            var picker = (ScanTrolleyLookUpViewModel)_screens.Open<IScanTrolleyLookUpViewModel>("ScanTrolleyLookUpView", null, new TrolleyFilterDTO());

            picker.SearchText = "NONE";
            picker.LocateRecordCommand.Execute(null);

            Assert.Equal("Search Results", _screens.Notices.Single().Title);
        }

        [Fact]
        public void AChosenSupplierIsHandedBack()
        {
            var supplier = new StockSupplierHeaderDTO { Id = Guid.NewGuid() };
            StandInServer.SetAnswer<SearchStockSupplierLookupRequest>(new StockSupplierSearchResponse { Entities = new List<StockSupplierHeaderDTO> { supplier } });
            Chosen<StockSupplierHeaderDTO>();
            var picker = (ScanStockSupplierLookUpViewModel)_screens.Open<IScanStockSupplierLookUpViewModel>("ScanStockSupplierLookUpView", null, new StockSupplierLookupFilterDTO());

            picker.SearchText = "Acme";
            picker.LocateRecordCommand.Execute(null);
            picker.SelectedResult = picker.Results.Single();
            // The supplier header returned by the search is published as is, which Assert.Same
            // checks below.
            picker.ScanStockSupplierCommand.Execute(null);

            Assert.Equal("Acme", StandInServer.ReceivedRequests.OfType<SearchStockSupplierLookupRequest>().Last().EntityFilter.SearchText);
            Assert.Same(supplier, _chosen.Single());
        }

        [Fact]
        public void TheQuickScanHandsBackTheScanOrTheButtonChoiceAndIgnoresABlankScan()
        {
            QuickScanDTO value = null;
            var answers = 0;
            _screens.Parts.Events.GetEvent<QuickScanValueEvent>().Subscribe(v => { value = v; answers++; });
            var prompt = new QuickScanDTO { UserPrompt = "Scan the trolley", ButtonText = "No trolley" };
            var scan = (QuickScanViewModel)_screens.Open<IQuickScanViewModel>("QuickScanView", null, prompt);

            // A whitespace-only scan publishes nothing, so the answer count stays at zero.
            scan.ScanValue = " ";
            scan.OKCommand.Execute(null);
            Assert.Equal(0, answers);

            scan.ScanValue = "TROL01";
            scan.OKCommand.Execute(null);
            Assert.Equal("TROL01", value.ScanValue);

            // The same view model is navigated again with an empty prompt, and the test keeps
            // using the same scan object.
            _screens.OpenAgain("QuickScanView", null, new QuickScanDTO());
            scan.ButtonSelectedCommand.Execute(null);
            Assert.True(value.ButtonSelected);
            // The button choice sends ButtonSelected with an empty ScanValue, so the earlier
            // TROL01 does not carry over after reopening.
            Assert.Equal(string.Empty, value.ScanValue);
        }

        [Fact]
        public void TheOneItemHeaderFoundIsHandedBackAndNoneFoundIsReported()
        {
            var header = new PackItemHeaderHeaderDTO { Id = Guid.NewGuid(), Description = "Retractors" };
            StandInServer.SetAnswer<SearchPackItemHeaderUsedRequest>(new SearchPackItemHeaderUsedResponse { Entities = new List<PackItemHeaderHeaderDTO> { header } });
            Chosen<PackItemHeaderHeaderDTO>();
            // FromFunction InventoryDetailAdd selects the message for adding a header.
            var search = _screens.Open<IPackItemHeaderSearchViewModel>("PackItemHeaderSearchView", new UriQuery { { "FromFunction", "InventoryDetailAdd" } });
            Assert.Equal("Enter description to find Header and add to the Item contents", search.SearchMessage);

            search.SearchText = "Retr";
            // One header found is handed back straight away, and the search text goes out as the
            // filter's Description.
            search.LocateRecordCommand.Execute(null);

            Assert.Equal("Retr", CrossModuleScreens.Sent<SearchPackItemHeaderUsedRequest>().EntityFilter.Description);
            Assert.Same(header, _chosen.Single());

            // Switches the answer to an empty list and navigates the search again before the
            // second search.
            StandInServer.SetAnswer<SearchPackItemHeaderUsedRequest>(new SearchPackItemHeaderUsedResponse { Entities = new List<PackItemHeaderHeaderDTO>() });
            _screens.OpenAgain("PackItemHeaderSearchView");
            search.SearchText = "Zz";
            search.LocateRecordCommand.Execute(null);
            // This picker titles its no-result notice Search, whereas the scan pickers use Search
            // Results.
            Assert.Equal("Search", _screens.Notices.Single().Title);
        }

        /// <summary>
        /// The item contents (which Mono cannot build: its constructor sets WPF converters) open
        /// this search to replace a header and wait for the header on this event.
        /// </summary>
        [Fact]
        public void AHeaderPickedToReplaceAContentsHeaderIsHandedBack()
        {
            var retractors = new PackItemHeaderHeaderDTO { Id = Guid.NewGuid(), Description = "Retractors" };
            var clamps = new PackItemHeaderHeaderDTO { Id = Guid.NewGuid(), Description = "Retractor clamps" };
            StandInServer.SetAnswer<SearchPackItemHeaderUsedRequest>(new SearchPackItemHeaderUsedResponse { Entities = new List<PackItemHeaderHeaderDTO> { retractors, clamps } });
            Chosen<PackItemHeaderHeaderDTO>();
            // FromFunction InventoryDetailEdit selects the message for replacing a header.
            var search = _screens.Open<IPackItemHeaderSearchViewModel>("PackItemHeaderSearchView", new UriQuery { { "FromFunction", "InventoryDetailEdit" } });
            Assert.Equal("Enter description to find Header to replace the existing one", search.SearchMessage);

            search.SearchText = "Retr";
            search.LocateRecordCommand.Execute(null);
            // With two results, nothing is published after the search. Only the row chosen and
            // SelectHeaderCommand hand one back.
            Assert.Empty(_chosen);
            search.SelectedResult = clamps;
            search.SelectHeaderCommand.Execute(null);

            Assert.Same(clamps, _chosen.Single());
        }

        [Fact]
        public void StockAlreadyAddedByTheCallerIsLeftOutAndTheChosenStockCodeIsHandedBack()
        {
            var added = new StockHeaderDTO { Id = Guid.NewGuid(), UniqueCode = "FORC1" };
            var other = new StockHeaderDTO { Id = Guid.NewGuid(), UserCode = "SCIS2" };
            StandInServer.SetAnswer<SearchStockRequest>(new StockSearchResponse { Entities = new List<StockHeaderDTO> { added, other } });
            Chosen<string>();
            // IsBatchDataRequired switches the title and is passed through to the request filter.
            var picker = (ScanStockLookUpViewModel)_screens.Open<IScanStockLookUpViewModel>("ScanStockLookUpView", null, new StockFilterDTO { IsBatchDataRequired = true });
            Assert.Equal("Stock with Batch Info Search Results", picker.Title);
            // Publishes the caller's already-added stock on the list event. The picker is opened
            // first so that it is subscribed when this list is published.
            _screens.Parts.Events.GetEvent<CompositePresentationEvent<List<StockHeaderDTO>>>().Publish(new List<StockHeaderDTO> { added });

            picker.SearchText = "FO";
            picker.LocateRecordCommand.Execute(null);

            var filter = StandInServer.ReceivedRequests.OfType<SearchStockRequest>().Last().EntityFilter;
            Assert.Equal("FO", filter.QuickFind);
            Assert.True(filter.IsBatchDataRequired);
            // The header published as added is left out of Results, so only the other one remains.
            Assert.Same(other, picker.Results.Single());
            picker.SelectedResult = other;
            picker.ScanStockCommand.Execute(null);
            // The payload is a string. The chosen row has only UserCode set, and that value is
            // what comes back.
            Assert.Equal("SCIS2", _chosen.Single());
        }

        [Fact]
        public void AChosenStoreLocationIsHandedBack()
        {
            var location = new StoreLocationHeaderDTO { Id = Guid.NewGuid(), StoreLocation = "A-01-02" };
            StandInServer.SetAnswer<SearchStoreLocationLookupRequest>(new StoreLocationSearchResponse { Entities = new List<StoreLocationHeaderDTO> { location } });
            StoreLocationLookupDTO chosen = null;
            // The payload type differs from the header found, so the subscription is made on
            // StoreLocationLookupDTO.
            _screens.Parts.Events.GetEvent<CompositePresentationEvent<StoreLocationLookupDTO>>().Subscribe(l => chosen = l);
            var picker = (ScanStoreLocationLookUpViewModel)_screens.Open<IScanStoreLocationLookUpViewModel>("ScanStoreLocationLookUpView", null, new StoreLocationLookupFilterDTO());

            picker.SearchText = "A-01";
            picker.LocateRecordCommand.Execute(null);
            picker.SelectedResult = picker.Results.Single();
            picker.ScanStoreLocationCommand.Execute(null);

            // The header's Id is expected to arrive as StoreLocationId, and its StoreLocation text
            // is copied as well.
            Assert.Equal(location.Id, chosen.StoreLocationId);
            Assert.Equal("A-01-02", chosen.StoreLocation);
        }

        [Fact]
        public void AStockItemIsLookedUpAtTheCallersStockAreaForThatVisitOnlyAndItsCodeHandedBack()
        {
            var area = Guid.NewGuid();
            StandInServer.SetAnswer<SearchStockItemLookupRequest>(new StockItemSearchResponse { Entities = new List<StockItemHeaderDTO> { new StockItemHeaderDTO { Id = Guid.NewGuid(), UniqueCode = "STK1" } } });
            Chosen<StockItemLookupDTO>();
            var callers = new StockItemLookupFilterDTO { AreaLocationId = area };
            var picker = (ScanStockItemLookUpViewModel)_screens.Open<IScanStockItemLookUpViewModel>("ScanStockItemLookUpView", null, callers);
            // This picker shows the include-unavailable-stock option when opened with this filter.
            Assert.True(picker.ShowIncludeUnavailableStock);

            picker.SearchText = "ST";
            picker.LocateRecordCommand.Execute(null);
            picker.SelectedResult = picker.Results.Single();
            picker.ScanStockItemCommand.Execute(null);

            var sent = CrossModuleScreens.Sent<SearchStockItemLookupRequest>();
            Assert.Equal("ST", sent.EntityFilter.SearchText);
            // The caller's AreaLocationId is sent as the request's ContextStockSiteId.
            Assert.Equal(area, sent.ContextStockSiteId);
            Assert.Equal("STK1", ((StockItemLookupDTO)_chosen.Single()).UniqueCode);
            // Afterwards the caller's filter has AreaLocationId cleared, so reusing the same
            // filter object would not carry the area again.
            Assert.Null(callers.AreaLocationId);
        }

        [Fact]
        public void AChosenManufacturerIsHandedBackAndACancelHandsBackNothing()
        {
            var maker = new StockManufacturerHeaderDTO { Id = Guid.NewGuid() };
            StandInServer.SetAnswer<SearchStockManufactureLookupRequest>(new StockManufacturerSearchResponse { Entities = new List<StockManufacturerHeaderDTO> { maker } });
            Chosen<StockManufacturerHeaderDTO>();
            // Opened with neither navigation parameters nor a filter object.
            var picker = (ScanStockManufacturerLookUpViewModel)_screens.Open<IScanStockManufacturerLookUpViewModel>("ScanStockManufacturerLookUpView");

            picker.SearchText = "Acme";
            picker.LocateRecordCommand.Execute(null);
            picker.SelectedResult = picker.Results.Single();
            picker.ScanStockManufacturerCommand.Execute(null);
            picker.CancelCommand.Execute(null);

            Assert.Equal("Acme", StandInServer.ReceivedRequests.OfType<SearchStockManufactureLookupRequest>().Last().EntityFilter.SearchText);
            // The pick and the cancel both publish, in that order: the manufacturer first, then
            // null.
            Assert.Equal(new object[] { maker, null }, _chosen);
        }
    }
}
