using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Events;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Modules.CrossModule.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Requests.Stock;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.Responses.Stock;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Stock;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.CrossModuleModule
{
    /// <summary>
    /// Consumables: find stock, manage pick lists and issue a scanned pick list.
    /// </summary>
    public sealed class ConsumablesTests : IDisposable
    {
        /// <summary>
        /// The view model is taken by name from the interface's assembly. Assembly.GetType returns
        /// null if that name no longer matches, leaving a null in the part list.
        /// </summary>
        private static readonly Type StockSearch = typeof(IStockSearchResultViewModel).Assembly.GetType("SyvaVan.Client.Modules.CrossModule.ViewModels.StockSearchResultViewModel");

        /// <summary>
        /// The print parts are included because the module's print services import them.
        /// </summary>
        private readonly CrossModuleJobs _jobs = new CrossModuleJobs(CrossModuleJobs.PrintParts.Concat(new[]
        {
            typeof(CommonViewModel), StockSearch, typeof(StockManagePickListViewModel), typeof(StockIssuePickListViewModel), typeof(ScanPickListLookUpViewModel), typeof(StockProducePickListViewModel), typeof(PickListStockAddViewModel),
            typeof(SelectPickListStoreLocationViewModel)
        }).ToArray());

        private readonly Guid _store = Guid.NewGuid();

        /// <summary>
        /// The pick-list lines handed back by the screens that choose the store locations they take
        /// their stock from.
        /// </summary>
        private readonly List<IssueStockDTO> _lines = new List<IssueStockDTO>();

        public ConsumablesTests()
        {
            // The subscription is made before any screen opens, so every line published during a
            // test is captured.
            _jobs.Parts.Events.GetEvent<CompositePresentationEvent<IssueStockDTO>>().Subscribe(l => _lines.Add(l));
        }

        public void Dispose()
        {
            _jobs.Dispose();
        }

        [Fact]
        public void TheRibbonAsksForAnOperatorWhoMayFindManageOrIssueStock()
        {
            var ribbon = _jobs.Parts.Get<ICommonViewModel>();
            var location = _jobs.Parts.AddView("SelectIssueLocationView");

            ribbon.FindConsumablesCommand.Execute(null);
            ribbon.ManageConsumablesCommand.Execute(null);
            ribbon.IssueConsumablesCommand.Execute(null);

            // Scans follow command order: find and issue need CSSADStockOut, manage needs
            // CSSADStManage. Being unanswered, none opens the issue location view.
            Assert.Equal(new[] { PermissionEnum.CSSADStockOut, PermissionEnum.CSSADStManage, PermissionEnum.CSSADStockOut },
                _jobs.Scans.Select(s => s.PermissionsRequired.Single()).ToArray());
            Assert.Empty(location.NavigatedTo);
        }

        [Fact]
        public void FindingStockSendsTheTextAndHandsTheOnlyMatchBack()
        {
            var stock = new StockHeaderDTO { Id = Guid.NewGuid(), UniqueCode = "GLOVE" };
            StandInServer.SetAnswer<SearchStockRequest>(new StockSearchResponse { Entities = new List<StockHeaderDTO> { stock }, TotalNumberOfRecords = 1 });
            StockHeaderDTO selected = null;
            _jobs.Parts.Events.GetEvent<StockSelectedEvent>().Subscribe(s => selected = s);
            var search = _jobs.Open<IStockSearchResultViewModel>("StockSearchResultView");

            search.Filter.QuickFind = "GL";
            search.SearchCommand.Execute(null);
            ((System.Windows.Input.ICommand)StockSearch.GetProperty("SelectStockCommand").GetValue(search)).Execute(null);

            var filter = CrossModuleJobs.Sent<SearchStockRequest>().EntityFilter;
            Assert.Equal("GL", filter.QuickFind);
            // Both filters are set by the screen whatever is typed, so inactive and old stock are
            // never offered.
            Assert.True(filter.ActiveStockOnly);
            Assert.True(filter.ExcludeOldStock);
            Assert.Same(stock, selected);
        }

        [Fact]
        public void FindingNoStockIsReported()
        {
            var search = _jobs.Open<IStockSearchResultViewModel>("StockSearchResultView");

            search.Filter.QuickFind = "ZZ";
            search.SearchCommand.Execute(null);

            // With no stock answer set, the search ends in a notice titled "Search" and leaves
            // nothing selected.
            Assert.Equal("Search", _jobs.Notices.Single().Title);
            Assert.Null(search.SelectedResult);
        }

        [Fact]
        public void ManagingPickListsListsNewAndIssuedOnesAndCancelsAnUnusedOne()
        {
            var pickList = new StockIssueHeaderDTO { Id = Guid.NewGuid(), IsActive = true, Status = StockIssueStatusEnum.New };
            StandInServer.SetAnswer<SearchPickListLookupRequest>(new PickListSearchResponse { Entities = new List<StockIssueHeaderDTO> { pickList }, TotalNumberOfRecords = 1 });
            // The cancel fails with a reason, which must reach the operator as the notice content.
            StandInServer.SetAnswer<CancelStockIssueRequest>(new EmptyResponse { IsSuccess = false, FailureReason = "In use" });
            var screen = (StockManagePickListViewModel)_jobs.Open<IStockManagePickListViewModel>("StockManagePickListView");

            // Managing lists Issued and New pick lists, in that order.
            Assert.Equal(new[] { StockIssueStatusEnum.Issued, StockIssueStatusEnum.New }, CrossModuleJobs.Sent<SearchPickListLookupRequest>().EntityFilter.StatusList);
            screen.SelectedResult = screen.Results.Single();
            Assert.True(screen.ReprintPickListCommand.CanExecute(null));
            screen.DeactivateCommand.Execute(null);
            // Cancelling is sent only after the confirmation callback is given true.
            _jobs.Confirmations.Single().CallbackWithConfirmation(true);

            Assert.Equal(pickList.Id, CrossModuleJobs.Sent<CancelStockIssueRequest>().EntityId);
            Assert.Equal("Cancel Failed", _jobs.Notices.Single().Title);
            Assert.Equal("In use", _jobs.Notices.Single().Content);
        }

        [Fact]
        public void ReprintingAPickListFetchesItAndShowsIt()
        {
            var pickList = new StockIssueHeaderDTO { Id = Guid.NewGuid(), IsActive = true, Status = StockIssueStatusEnum.New };
            var full = new StockIssueFullDTO { Id = pickList.Id, IssueStocks = new List<IssueStockDTO>() };
            StandInServer.SetAnswer<SearchPickListLookupRequest>(new PickListSearchResponse { Entities = new List<StockIssueHeaderDTO> { pickList }, TotalNumberOfRecords = 1 });
            StandInServer.SetAnswer<GetIssueRequest>(new StockIssueResponse { Entity = full });
            var display = _jobs.Parts.AddView("DisplayStockPickListView");
            var screen = (StockManagePickListViewModel)_jobs.Open<IStockManagePickListViewModel>("StockManagePickListView");

            screen.SelectedResult = screen.Results.Single();
            screen.ReprintPickListCommand.Execute(null);

            Assert.Equal(pickList.Id, CrossModuleJobs.Sent<GetIssueRequest>().EntityId);
            // "DataInContext" set to "True" tells the display to take the fetched pick list from
            // the region context.
            Assert.Equal("True", display.NavigatedTo.Single().Parameters["DataInContext"]);
            Assert.Same(full, _jobs.Parts.Regions.Regions["PopupRegion"].Context);
        }

        [Fact]
        public void AScannedPickListIsLockedLoadedAndShortStockReportedButIssuingNeedsPermission()
        {
            var from = Guid.NewGuid();
            // The primary location asks for 3 with only 1 remaining, so stock is short. The line's
            // total is 3, taken from the primary location only; the other location's 5 is not
            // added.
            var issue = new StockIssueFullDTO
            {
                Id = Guid.NewGuid(), UniqueCode = "PL1",
                IssueStocks = new List<IssueStockDTO>
                {
                    new IssueStockDTO
                    {
                        UniqueCode = "GLOVE",
                        StoreLocations = new List<IssueStockStoreLocationDTO>
                        {
                            new IssueStockStoreLocationDTO { IsPrimary = true, IssueQuantity = 3, RemainingQuantity = 1 },
                            new IssueStockStoreLocationDTO { IsPrimary = false, IssueQuantity = 5, RemainingQuantity = 5 }
                        }
                    }
                }
            };
            // The scan answer carries only the Id and code. The full pick list comes from the
            // GetIssueRequest answer, and that instance becomes SelectedIssue.
            StandInServer.SetAnswer<GetScannedPickListRequest>(new ScannedPickListResponse { ScanPickListResult = new ScanPickListResultDTO { Status = ScanStatusEnum.Valid, Issue = new StockIssueFullDTO { Id = issue.Id, UniqueCode = "PL1" } } });
            StandInServer.SetAnswer<GetIssueRequest>(new StockIssueResponse { Entity = issue });
            // FromLocationId is the area the scanned pick list must belong to.
            var screen = (StockIssuePickListViewModel)_jobs.Open<IStockIssuePickListViewModel>("StockIssuePickListView", null, new QuickIssueLocationDTO { FromLocationId = from, ToLocationId = Guid.NewGuid() });

            screen.ScannedCode = "PL1";
            screen.PickListScanCommand.Execute(null);

            var scan = CrossModuleJobs.Sent<GetScannedPickListRequest>();
            Assert.Equal("PL1", scan.UniqueCode);
            Assert.Equal(from, scan.AreaLocationId);
            // Only Pending pick lists can be scanned for issue.
            Assert.Equal(new[] { StockIssueStatusEnum.Pending }, scan.StatusList.ToArray());
            // A scanned pick list is locked on the server before it is worked on.
            Assert.Equal(issue.Id, CrossModuleJobs.Sent<LockUnlockIssueRequest>().IssueId);
            Assert.Same(issue, screen.SelectedIssue);
            Assert.Equal(3, screen.IssueStockList.Single().TotalQuantity);
            Assert.Equal("Stock not available", _jobs.Notices.Single().Title);

            // Issuing also needs an operator, so with the scan unanswered nothing is saved.
            screen.IssuePickListCommand.Execute(null);
            Assert.Empty(StandInServer.ReceivedRequests.OfType<SaveStockIssueListRequest>());
        }

        [Fact]
        public void APickListAlreadyOnTheScreenIsRefused()
        {
            var issue = new StockIssueFullDTO { Id = Guid.NewGuid(), UniqueCode = "PL1", IssueStocks = new List<IssueStockDTO>() };
            StandInServer.SetAnswer<GetScannedPickListRequest>(new ScannedPickListResponse { ScanPickListResult = new ScanPickListResultDTO { Status = ScanStatusEnum.Valid, Issue = issue } });
            StandInServer.SetAnswer<GetIssueRequest>(new StockIssueResponse { Entity = issue });
            var screen = (StockIssuePickListViewModel)_jobs.Open<IStockIssuePickListViewModel>("StockIssuePickListView", null, new QuickIssueLocationDTO());

            screen.ScannedCode = "PL1";
            screen.PickListScanCommand.Execute(null);
            // The second scan of the same code is refused with a message, so the pick list is
            // neither added nor locked twice.
            screen.PickListScanCommand.Execute(null);

            Assert.Single(screen.IssueList);
            Assert.Single(StandInServer.ReceivedRequests.OfType<LockUnlockIssueRequest>());
            Assert.Equal("Pick List already added", screen.ScanMessage);
        }

        [Fact]
        public void APickListLookedUpFromTheIssueScreenIsScannedThere()
        {
            var from = Guid.NewGuid();
            StandInServer.SetAnswer<SearchPickListLookupRequest>(new PickListSearchResponse { Entities = new List<StockIssueHeaderDTO> { new StockIssueHeaderDTO { UniqueCode = "PL7" } }, TotalNumberOfRecords = 1 });
            // A Failed scan shows its warning as the scan message and adds nothing.
            StandInServer.SetAnswer<GetScannedPickListRequest>(new ScannedPickListResponse { ScanPickListResult = new ScanPickListResultDTO { Status = ScanStatusEnum.Failed, Warning = "Not pending" } });
            var lookup = _jobs.Parts.AddView("ScanPickListLookUpView", _jobs.Parts.Get<IScanPickListLookUpViewModel>());
            var screen = (StockIssuePickListViewModel)_jobs.Open<IStockIssuePickListViewModel>("StockIssuePickListView", null, new QuickIssueLocationDTO { FromLocationId = from });

            screen.PickListLookupCommand.Execute(null);
            var search = (ScanPickListLookUpViewModel)lookup;
            search.SelectedResult = search.Results.Single();
            search.ScanPickListCommand.Execute(null);

            var filter = CrossModuleJobs.Sent<SearchPickListLookupRequest>().EntityFilter;
            // The lookup is restricted to Pending pick lists from the issue screen's
            // from-location.
            Assert.Equal(new[] { StockIssueStatusEnum.Pending }, filter.StatusList.ToArray());
            Assert.Equal(from, filter.FromLocationId);
            Assert.Equal("PL7", CrossModuleJobs.Sent<GetScannedPickListRequest>().UniqueCode);
            Assert.Equal("Not pending", screen.ScanMessage);
            Assert.Empty(screen.IssueList);
        }

        [Fact]
        public void EditingTheQuantityWithNoStoreLocationChosenOpensNoDialog()
        {
            var screen = (StockIssuePickListViewModel)_jobs.Open<IStockIssuePickListViewModel>("StockIssuePickListView", null, new QuickIssueLocationDTO());
            var asked = false;
            screen.EditQuantityRequest.Raised += (sender, e) => asked = true;

            // With no store location selected, the edit request is never raised.
            screen.EditQuantityForSelectedLocationCommand.Execute(null);

            Assert.False(asked);
        }

        /// <summary>
        /// Scanning stock puts a new line in the region context for the store-location screen. The
        /// helper stands in for that screen by giving the line one primary location with the
        /// quantity, then publishing it.
        /// </summary>
        private StockProducePickListViewModel ScanStockIntoANewPickList(Guid area, int quantity)
        {
            var stock = new StockItemHeaderDTO { Id = Guid.NewGuid(), UniqueCode = "GLOVE", Description = "Gloves" };
            StandInServer.SetAnswer<SearchStockForIssueRequest>(new StockForIssueSearchResponse { ScanStockItemResult = new ScanStockItemResultDTO { Status = ScanStatusEnum.Valid, StockItem = stock } });
            // LocationName is passed on to the store-location view, and "id" is the area the stock
            // is scanned at.
            var screen = (StockProducePickListViewModel)_jobs.Open<IStockProducePickListViewModel>("StockProducePickListView", new UriQuery { { "LocationName", "Main Store" }, { "id", area.ToString() } });

            screen.ScannedCode = "GLOVE";
            screen.StockItemScanCommand.Execute(null);
            var line = (IssueStockDTO)_jobs.Parts.Regions.Regions["PopupRegion"].Context;
            line.StoreLocations = new List<IssueStockStoreLocationDTO> { new IssueStockStoreLocationDTO { IsPrimary = true, IssueQuantity = quantity } };
            _jobs.Parts.Events.GetEvent<Microsoft.Practices.Prism.Events.CompositePresentationEvent<IssueStockDTO>>().Publish(line);
            return screen;
        }

        [Fact]
        public void ProducingAPickListScansStockAtTheAreaAndTakesTheChosenStoreLocations()
        {
            var area = Guid.NewGuid();
            var locations = _jobs.Parts.AddView("SelectPickListStoreLocationView");

            var screen = ScanStockIntoANewPickList(area, 3);

            var scan = CrossModuleJobs.Sent<SearchStockForIssueRequest>();
            Assert.Equal("GLOVE", scan.ScannedCode);
            Assert.Equal(area, scan.AreaLocationId);
            Assert.Equal("Main Store", locations.NavigatedTo.Single().Parameters["LocationName"]);
            Assert.Equal("Gloves", screen.IssueStocks.Single().Stock.StockDescription);
            Assert.Equal(3, screen.IssueStocks.Single().TotalQuantity);
            Assert.Equal("OK", screen.ScanMessage);
            // A line with a quantity makes the pick list producible.
            Assert.True(screen.ProducePickListCommand.CanExecute(null));
        }

        [Fact]
        public void StockScannedWithTheDescriptionOfAnotherLineGetsALineOfItsOwn()
        {
            _jobs.Parts.AddView("SelectPickListStoreLocationView");
            var screen = ScanStockIntoANewPickList(Guid.NewGuid(), 3);
            // This stock shares the first line's description but not its code or Id. It gets its
            // own line with no confirmation, and each line keeps its quantity (3 and 2).
            var other = new StockItemHeaderDTO { Id = Guid.NewGuid(), UniqueCode = "GLOVE2", Description = "Gloves" };
            StandInServer.SetAnswer<SearchStockForIssueRequest>(new StockForIssueSearchResponse { ScanStockItemResult = new ScanStockItemResultDTO { Status = ScanStatusEnum.Valid, StockItem = other } });

            screen.ScannedCode = "GLOVE2";
            screen.StockItemScanCommand.Execute(null);
            var line = (IssueStockDTO)_jobs.Parts.Regions.Regions["PopupRegion"].Context;
            line.StoreLocations = new List<IssueStockStoreLocationDTO> { new IssueStockStoreLocationDTO { IsPrimary = true, IssueQuantity = 2 } };
            _jobs.Parts.Events.GetEvent<CompositePresentationEvent<IssueStockDTO>>().Publish(line);

            Assert.Empty(_jobs.Confirmations);
            Assert.Equal(new[] { "GLOVE", "GLOVE2" }, screen.IssueStocks.Select(l => l.Stock.UniqueCode).ToArray());
            Assert.Equal(new[] { 3, 2 }, screen.IssueStocks.Select(l => l.TotalQuantity).ToArray());
        }

        [Fact]
        public void APickListLineWithNoQuantityIsNotProduced()
        {
            _jobs.Parts.AddView("SelectPickListStoreLocationView");
            // A quantity of 0 blocks producing: a "Stock Quantity" notice is shown and no save is
            // sent.
            var screen = ScanStockIntoANewPickList(Guid.NewGuid(), 0);

            screen.ProducePickListCommand.Execute(null);

            Assert.Equal("Stock Quantity", _jobs.Notices.Single().Title);
            Assert.Empty(StandInServer.ReceivedRequests.OfType<SaveStockPickListRequest>());
        }

        [Fact]
        public void StockAddedToAPickListIsScannedTakenFromAStoreOfTheIssueAreaAndHandedBackAsOneUnit()
        {
            var area = Guid.NewGuid();
            var store = Guid.NewGuid();
            var stock = new StockItemHeaderDTO { Id = Guid.NewGuid(), UniqueCode = "STK1" };
            // The store list comes from received stock filtered by the scanned stock's Id and the
            // area in "id".
            StandInServer.SetAnswer<GetScannedStockItemRequest>(new ScannedStockItemResponse { ScanStockItemResult = new ScanStockItemResultDTO { Status = ScanStatusEnum.Ok, StockItem = stock } });
            StandInServer.SetAnswer<SearchReceiveStockRequest>(new ReceiveStockSearchResponse { Entities = new List<ReceiveStockHeaderDTO> { new ReceiveStockHeaderDTO { StoreLocationId = store, StoreLocation = "Shelf A" } } });
            IssueStockDTO added = null;
            _jobs.Parts.Events.GetEvent<CompositePresentationEvent<IssueStockDTO>>().Subscribe(s => added = s);
            var screen = (PickListStockAddViewModel)_jobs.Open<IPickListStockAddViewModel>("PickListStockAddView", new UriQuery { { "id", area.ToString() } });

            screen.ScannedCode = "STK1";
            screen.StockItemScanCommand.Execute(null);
            // Saving needs a store location as well as a scanned item.
            Assert.False(screen.SaveIssueStockCommand.CanExecute(null));
            screen.SelectedStoreLocationId = store;
            screen.SaveIssueStockCommand.Execute(null);

            Assert.Equal("STK1", CrossModuleJobs.Sent<GetScannedStockItemRequest>().ScannedCode);
            var filter = CrossModuleJobs.Sent<SearchReceiveStockRequest>().EntityFilter;
            Assert.Equal(stock.Id, filter.StockId);
            Assert.Equal(area, filter.StockAreaLocationId);
            Assert.Equal(stock.Id, added.StockId);
            var line = added.StoreLocations.Single();
            Assert.Equal(store, line.StoreLocationId);
            // The line is handed back as one unit from the chosen store.
            Assert.Equal(1, line.IssueQuantity);
        }

        private static void Scanned(StockItemHeaderDTO stock)
        {
            StandInServer.SetAnswer<GetScannedStockItemRequest>(new ScannedStockItemResponse { ScanStockItemResult = new ScanStockItemResultDTO { Status = ScanStatusEnum.Ok, StockItem = stock } });
        }

        [Fact]
        public void StockIsAddedFromAStoreChosenForTheItemScannedAndTakesItsEarliestBatch()
        {
            var soon = DateTime.Today.AddMonths(1);
            StandInServer.SetAnswer<SearchReceiveStockRequest>(new ReceiveStockSearchResponse
            {
                Entities = new List<ReceiveStockHeaderDTO>
                {
                    new ReceiveStockHeaderDTO { StoreLocationId = _store, StoreLocation = "Shelf A", ExpiryDate = soon.AddMonths(6) },
                    new ReceiveStockHeaderDTO { StoreLocationId = _store, StoreLocation = "Shelf A", ExpiryDate = soon }
                }
            });
            _jobs.Parts.AddView("ScanStoreLocationLookUpView");
            var screen = (PickListStockAddViewModel)_jobs.Open<IPickListStockAddViewModel>("PickListStockAddView", new UriQuery { { "id", Guid.NewGuid().ToString() } });

            screen.StoreLocationLookUpCommand.Execute(null);
            _jobs.Parts.Events.GetEvent<CompositePresentationEvent<StoreLocationLookupDTO>>().Publish(new StoreLocationLookupDTO { StoreLocationId = Guid.NewGuid(), StoreLocation = "Shelf B" });
            // A store chosen from the lookup before any item is scanned does not enable saving.
            Assert.False(screen.SaveIssueStockCommand.CanExecute(null));

            Scanned(new StockItemHeaderDTO { Id = Guid.NewGuid(), UniqueCode = "STK1" });
            screen.ScannedCode = "STK1";
            screen.StockItemScanCommand.Execute(null);
            screen.SelectedStoreLocationId = _store;
            var gloves = new StockItemHeaderDTO { Id = Guid.NewGuid(), UniqueCode = "STK2" };
            Scanned(gloves);
            screen.ScannedCode = "STK2";
            // Scanning a second item clears the store chosen for the first, so saving waits for a
            // new choice. The line handed back is for STK2.
            screen.StockItemScanCommand.Execute(null);
            Assert.False(screen.SaveIssueStockCommand.CanExecute(null));

            screen.SelectedStoreLocationId = _store;
            screen.SaveIssueStockCommand.Execute(null);

            Assert.Equal(gloves.Id, _lines.Single().StockId);
            Assert.Equal(soon, _lines.Single().StoreLocations.Single().ExpiryDate);
        }

        [Fact]
        public void AfterAnExpiredBatchIsDeclinedTheBatchChosenInsteadIsHandedBackOnce()
        {
            StandInServer.SetAnswer<SearchReceiveStockRequest>(new ReceiveStockSearchResponse
            {
                Entities = new List<ReceiveStockHeaderDTO>
                {
                    new ReceiveStockHeaderDTO { Id = Guid.NewGuid(), StoreLocationId = _store, StoreLocation = "Shelf A", ExpiryDate = DateTime.Today.AddYears(-1), RemainingQuantity = 5 },
                    new ReceiveStockHeaderDTO { Id = Guid.NewGuid(), StoreLocationId = _store, StoreLocation = "Shelf B", ExpiryDate = DateTime.Today.AddYears(1), RemainingQuantity = 5 }
                }
            });
            // Choosing the expired batch asks the server for the StockExpired warning.
            StandInServer.SetAnswer<GetWarningsRequest>(new GetWarningResponse { Entity = new WarningDTO() });
            var line = new IssueStockDTO { StockId = Guid.NewGuid(), StoreLocations = new List<IssueStockStoreLocationDTO>() };
            var screen = (SelectPickListStoreLocationViewModel)_jobs.Open<ISelectPickListStoreLocationViewModel>("SelectPickListStoreLocationView", new UriQuery { { "id", Guid.NewGuid().ToString() }, { "LocationName", "Main Store" } }, line);
            var expired = screen.StoreLocations.Single(l => l.ReceiveStock.StoreLocation == "Shelf A");

            expired.IsPrimary = true;
            screen.SelectionFinishedCommand.Execute(null);
            // The warning popup is not shown here; its answer is published as the popup would.
            Assert.Equal(EnumeratedTypeEnum.StockExpired, CrossModuleJobs.Sent<GetWarningsRequest>().EntityFilter.Type);
            // Publishing null stands for declining the expired batch. Nothing is handed back for
            // that attempt.
            _jobs.Parts.Events.GetEvent<CompositePresentationEvent<WarningDTO>>().Publish(null);
            expired.IsPrimary = false;
            screen.StoreLocations.Single(l => l.ReceiveStock.StoreLocation == "Shelf B").IsPrimary = true;
            screen.SelectionFinishedCommand.Execute(null);

            // Only the replacement choice is handed back, on the same line instance, with Shelf B
            // as its single location.
            Assert.Same(line, _lines.Single());
            Assert.Equal("Shelf B", line.StoreLocations.Single().StoreLocationName);
        }
    }
}
