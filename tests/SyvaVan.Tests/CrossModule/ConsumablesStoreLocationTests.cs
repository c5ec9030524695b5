using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Events;
using SyvaVan.Client.Modules.CrossModule.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Requests.Stock;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.Responses.Stock;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Stock;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.CrossModuleModule
{
    /// <summary>
    /// The store locations a pick-list line takes its stock from: the store chosen when stock is
    /// added to a pick list, and the batches chosen when a pick list is produced.
    /// </summary>
    public sealed class ConsumablesStoreLocationTests : IDisposable
    {
        private readonly CrossModuleJobs _jobs = new CrossModuleJobs(typeof(PickListStockAddViewModel), typeof(SelectPickListStoreLocationViewModel));

        private readonly Guid _store = Guid.NewGuid();

        private readonly List<IssueStockDTO> _lines = new List<IssueStockDTO>();

        public ConsumablesStoreLocationTests()
        {
            _jobs.Parts.Events.GetEvent<CompositePresentationEvent<IssueStockDTO>>().Subscribe(l => _lines.Add(l));
        }

        public void Dispose()
        {
            _jobs.Dispose();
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
            Assert.False(screen.SaveIssueStockCommand.CanExecute(null));

            Scanned(new StockItemHeaderDTO { Id = Guid.NewGuid(), UniqueCode = "STK1" });
            screen.ScannedCode = "STK1";
            screen.StockItemScanCommand.Execute(null);
            screen.SelectedStoreLocationId = _store;
            var gloves = new StockItemHeaderDTO { Id = Guid.NewGuid(), UniqueCode = "STK2" };
            Scanned(gloves);
            screen.ScannedCode = "STK2";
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
            StandInServer.SetAnswer<GetWarningsRequest>(new GetWarningResponse { Entity = new WarningDTO() });
            var line = new IssueStockDTO { StockId = Guid.NewGuid(), StoreLocations = new List<IssueStockStoreLocationDTO>() };
            var screen = (SelectPickListStoreLocationViewModel)_jobs.Open<ISelectPickListStoreLocationViewModel>("SelectPickListStoreLocationView", new UriQuery { { "id", Guid.NewGuid().ToString() }, { "LocationName", "Main Store" } }, line);
            var expired = screen.StoreLocations.Single(l => l.ReceiveStock.StoreLocation == "Shelf A");

            expired.IsPrimary = true;
            screen.SelectionFinishedCommand.Execute(null);
            // The warning popup is not shown here; its answer is published as the popup would.
            Assert.Equal(EnumeratedTypeEnum.StockExpired, CrossModuleJobs.Sent<GetWarningsRequest>().EntityFilter.Type);
            _jobs.Parts.Events.GetEvent<CompositePresentationEvent<WarningDTO>>().Publish(null);
            expired.IsPrimary = false;
            screen.StoreLocations.Single(l => l.ReceiveStock.StoreLocation == "Shelf B").IsPrimary = true;
            screen.SelectionFinishedCommand.Execute(null);

            Assert.Same(line, _lines.Single());
            Assert.Equal("Shelf B", line.StoreLocations.Single().StoreLocationName);
        }
    }
}
