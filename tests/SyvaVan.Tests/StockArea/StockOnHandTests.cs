/*
 * Drives the stock screens through their commands against StandInServer, then checks the requests
 * they sent, the notices they raised and the operator scans they asked for. Each test gets a
 * screen by its view name, sets StandInServer's answers, then navigates a region so the screen
 * loads. Answers go in before navigation because loading may send the requests that use them.
 * StockOnHand and Receive bundle that order for the two screens used most, and Scanned sets the
 * answer to a stock-item scan. An empty AllSent for a save request shows the screen stopped at the
 * operator scan without saving.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Prism.Events;
using SyvaVan.Client.Modules.CrossModule.Services;
using SyvaVan.Client.Modules.Stock.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Stock;
using SyvaVan.Common.Responses.Stock;
using SyvaVan.Common.TransferObjects.Stock;
using SyvaVan.Tests.Infrastructure;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.StockArea
{
    /// <summary>
    /// The stock module (menu: Stock): stock on hand, receiving, quick issue, maintaining and
    /// moving received stock, tag labels. This workstation has no stock area and nobody is signed
    /// in, so each screen the module opens waits for an operator scan, and the screens are tested
    /// as they open behind it.
    /// </summary>
    public sealed class StockOnHandTests : StockParts
    {
        /// <summary>
        /// One id shared by the stubbed answers and the assertions, so a test can check that the id
        /// it handed out comes back in a later request or result.
        /// </summary>
        private static readonly Guid StockItemId = Guid.NewGuid();
        /// <summary>
        /// Id and StockAreaLocationId are distinct new Guids, so a test can tell a selected store
        /// location apart from the area location that store-location lookups are sent with.
        /// </summary>
        private readonly StoreLocationHeaderDTO _shelf = new StoreLocationHeaderDTO { Id = Guid.NewGuid(), StoreLocation = "Shelf A", StockAreaLocationId = Guid.NewGuid() };

        /// <summary>
        /// Hands the base class the stock screen types these tests open, plus
        /// StockIssuePrintService.
        /// </summary>
        public StockOnHandTests()
            : base(typeof(StockModuleViewModel), typeof(StockModuleFilterViewModel), typeof(StockReceiveStockViewModel), typeof(StockReceiveIssueStockViewModel),
                   typeof(SelectQuickIssueLocationViewModel), typeof(StockQuickIssueViewModel), typeof(StockModuleManagementViewModel),
                   typeof(StockModuleManagementEditViewModel), typeof(StockTransferStockItemViewModel), typeof(StockSelectStoreLocationViewModel), typeof(StockIssuePrintService))
        {
        }

        /// <summary>
        /// StockOnHand answers the summary search with the given items and sets
        /// TotalNumberOfRecords to their count, so one item gives 1 and no arguments give an empty
        /// list with 0. It then opens the screen in MainRegion.
        /// </summary>
        private StockModuleViewModel StockOnHand(params ReceiveStockSummaryDTO[] found)
        {
            var screen = (StockModuleViewModel)Screen<IStockModuleViewModel>("StockModuleView");
            // Opening the screen sends no summary search, as the first test asserts, so this
            // answer serves later quick-find and filter searches.
            StandInServer.SetAnswer<ReceiveStockSummaryRequest>(new ReceiveStockSummaryResponse { Entities = found.ToList(), TotalNumberOfRecords = found.Length });
            Parts.Navigate("MainRegion", "StockModuleView");
            return screen;
        }

        [Fact]
        public void StockOnHandIsFoundByQuickFindAndTheFilterOpensWithoutTheQuickFindText()
        {
            var screen = StockOnHand(new ReceiveStockSummaryDTO { Id = StockItemId, Description = "Gauze Swab" });
            // A view registered without a screen; the test only reads its NavigatedTo to see
            // whether the filter was opened.
            var filter = Parts.AddView("StockModuleFilterView");

            // Single also proves that opening the screen raised no other notice.
            Assert.StartsWith("This workstation is not configured for any Stock Area location", (string)Notices.Single().Content);
            Assert.Empty(AllSent<ReceiveStockSummaryRequest>());
            screen.QuickFindFilter = "gauze";
            // Quick find is the only search here, so Sent below finds exactly one summary request.
            screen.QuickFindFilterCommand.Execute(null);

            Assert.Equal("gauze", Sent<ReceiveStockSummaryRequest>().EntityFilter.QuickFind);
            // StandInServer returns the same list whatever the text is, so this checks that the
            // screen shows the response rather than that the server filtered it.
            Assert.Equal("Gauze Swab", screen.Results.Single().Description);
            screen.StockFilterCommand.Execute(null);

            Assert.Single(filter.NavigatedTo);
            // The filter opens with the quick-find text cleared both on the screen and in its
            // Filter, so a later filter search is not narrowed by "gauze".
            Assert.Equal(string.Empty, screen.QuickFindFilter);
            Assert.Equal(string.Empty, screen.Filter.QuickFind);
        }

        [Fact]
        public void TheFilterScreensStockLevelIsWhatTheStockOnHandIsSearchedBy()
        {
            var screen = StockOnHand();
            // Unlike the first test, the filter here is the real screen, so its SearchCommand
            // builds the request the stock on hand screen sends.
            var filter = (StockModuleFilterViewModel)Screen<IStockModuleFilterViewModel>("StockModuleFilterView");
            screen.StockFilterCommand.Execute(null);

            filter.StockLevel = 5;
            filter.StockLevelFilterType = StockFilterTypeEnum.BelowOrEqual;
            filter.SearchCommand.Execute(null);

            var search = Sent<ReceiveStockSummaryRequest>().EntityFilter;
            Assert.Equal(5, search.StockLevel);
            Assert.Equal(StockFilterTypeEnum.BelowOrEqual, search.StockLevelFilterType);
            // HasFilterChanged is set once the filter's values differ from the defaults, here a
            // level of 5 with BelowOrEqual.
            Assert.True(search.HasFilterChanged);
        }

        [Fact]
        public void EachStockScreenOpensForAnOperatorWithItsPermission()
        {
            var screen = StockOnHand();

            // Ten commands give ten scans in this order; the receive and receive-from-issue
            // commands both ask for StockReceiveStock, so that permission appears twice.
            foreach (var command in new[]
            {
                screen.ReceiveStockCommand, screen.ReceiveStockFromIssueCommand, screen.QuickIssueCommand, screen.StockItemCommand,
                screen.StockAreaLocationCommand, screen.StockStoreLocationCommand, screen.StockManufacturerCommand,
                screen.StockSupplierCommand, screen.StockModuleSettingsCommand, screen.StockCostReportCommand
            })
            {
                command.Execute(null);
            }

            Assert.Equal(new[]
            {
                PermissionEnum.StockReceiveStock, PermissionEnum.StockReceiveStock, PermissionEnum.QuickIssue, PermissionEnum.StockItems,
                PermissionEnum.StockAreaLocations, PermissionEnum.StockStoreLocations, PermissionEnum.StockManufacturers,
                PermissionEnum.StockSuppliers, PermissionEnum.StockSettings, PermissionEnum.StockReport_CostReport
            }, OperatorScans.Select(s => s.PermissionsRequired.Single()).ToArray());
        }

        [Fact]
        public void TagLabelsOfTheChosenStockNeedAnOperatorWhoMayPrintThemAndAtMostAThousandAtOnce()
        {
            var screen = StockOnHand();
            // Nothing is selected yet, so the command cannot run.
            Assert.False(screen.PrintTagLabelCommand.CanExecute(null));

            screen.SetSelectedResults(new[] { new ReceiveStockSummaryDTO { Id = StockItemId } });
            screen.PrintTagLabelCommand.Execute(null);
            // 1001 labels exceed the limit of 1000 by one. The command then raises a notice
            // instead of a second scan, which OperatorScans.Single below proves.
            screen.SetSelectedResults(Enumerable.Range(0, 1001).Select(i => new ReceiveStockSummaryDTO { Id = Guid.NewGuid() }).ToList());
            screen.PrintTagLabelCommand.Execute(null);

            Assert.Equal(PermissionEnum.PrintTagLabels, OperatorScans.Single().PermissionsRequired.Single());
            Assert.StartsWith("The current maximum number of tag labels that may be printed in a single request is 1000.", (string)Notices.Last().Content);
        }

        /// <summary>
        /// Receive answers the store-location list with _shelf only and the receive search with no
        /// entries before it opens the popup.
        /// </summary>
        private StockReceiveStockViewModel Receive()
        {
            var screen = (StockReceiveStockViewModel)Screen<IStockReceiveStockViewModel>("StockReceiveStockView");
            StandInServer.SetAnswer<GetStoreLocationsForCurrentSettingRequest>(new StoreLocationListResponse { Entities = new List<StoreLocationHeaderDTO> { _shelf } });
            StandInServer.SetAnswer<SearchReceiveStockRequest>(new ReceiveStockSearchResponse { Entities = new List<ReceiveStockHeaderDTO>() });
            Parts.Navigate("PopupRegion", "StockReceiveStockView");
            return screen;
        }

        /// <summary>
        /// Scanned fixes the reply to any stock-item scan: on Pass the item's CaseQuantity of 12
        /// becomes the screen's Quantity, and on Failed the Warning text becomes ScanMessage.
        /// </summary>
        private static void Scanned(ScanStatusEnum status)
        {
            StandInServer.SetAnswer<GetScannedStockItemRequest>(new ScannedStockItemResponse
            {
                ScanStockItemResult = new ScanStockItemResultDTO { Status = status, Warning = "Unknown code", StockItem = new StockItemHeaderDTO { Id = StockItemId, CaseQuantity = 12 } }
            });
        }

        [Fact]
        public void AReceivedItemIsScannedAndPutAwayAcrossStoreLocationsButOnlyAnOperatorMaySaveIt()
        {
            var screen = Receive();
            Scanned(ScanStatusEnum.Pass);

            screen.ScannedCode = "ST1";
            screen.StockItemScanCommand.Execute(null);

            Assert.Equal("ST1", Sent<GetScannedStockItemRequest>().ScannedCode);
            // A passing scan is followed by a receive search for the scanned item's id.
            Assert.Equal(StockItemId, Sent<SearchReceiveStockRequest>().EntityFilter.StockId);
            Assert.Equal(12, screen.Quantity);
            screen.SelectedStoreLocationId = _shelf.Id;
            screen.AddStoreLocationCommand.Execute(null);

            // The quantity of 12 from the scan is carried to the store location added.
            Assert.Equal(12, screen.SelectedStoreLocations.Single().Quantity);
            Assert.False(screen.SaveOnlyCommand.CanExecute(null));
            // Calling SaveOnly directly bypasses CanExecute, so the empty AllSent below shows that
            // the save method itself stops while nobody is signed in.
            screen.SaveOnly();
            Assert.Empty(AllSent<SaveReceiveStockListRequest>());
        }

        [Fact]
        public void AFailedReceiveScanLeavesNoItemAndABlankScanIsNotSent()
        {
            var screen = Receive();
            Scanned(ScanStatusEnum.Failed);

            // A blank code of one space sends nothing; Sent then finds only the "XX" request,
            // which proves it.
            screen.ScannedCode = " ";
            screen.StockItemScanCommand.Execute(null);
            screen.ScannedCode = "XX";
            screen.StockItemScanCommand.Execute(null);

            Assert.Equal("XX", Sent<GetScannedStockItemRequest>().ScannedCode);
            Assert.Null(screen.ReceivedStockItem);
            Assert.Equal("Unknown code", screen.ScanMessage);
            // A failed scan leaves no item, so no follow-up receive search is sent.
            Assert.Empty(AllSent<SearchReceiveStockRequest>());
        }

        [Fact]
        public void StockIsReceivedAgainstAScannedIssueNoteOnceEachItemHasAStoreLocation()
        {
            var screen = (StockReceiveIssueStockViewModel)Screen<IStockReceiveIssueStockViewModel>("StockReceiveIssueStockView");
            var location = (StockSelectStoreLocationViewModel)Screen<IStockSelectStoreLocationViewModel>("StockSelectStoreLocationView");
            var issue = new StockIssueFullDTO
            {
                IssueToLocationId = _shelf.StockAreaLocationId,
                IssueStocks = new List<IssueStockDTO> { new IssueStockDTO { StockId = StockItemId, StockDescription = "Gauze Swab", QuantityRequired = 4, StoreLocations = new List<IssueStockStoreLocationDTO>() } }
            };
            // The issue note holds one item needing 4 with no store locations, so the first
            // Receive below must be refused.
            StandInServer.SetAnswer<GetScannedIssueNoteRequest>(new ScannedPickListResponse { ScanPickListResult = new ScanPickListResultDTO { Status = ScanStatusEnum.Success, Issue = issue } });
            StandInServer.SetAnswer<GetStoreLocationsByAreaLocationRequest>(new StoreLocationListResponse { Entities = new List<StoreLocationHeaderDTO> { _shelf } });
            StandInServer.SetAnswer<SearchReceiveStockRequest>(new ReceiveStockSearchResponse { Entities = new List<ReceiveStockHeaderDTO>() });
            Parts.Navigate("PopupRegion", "StockReceiveIssueStockView");

            screen.ScannedCode = "ISS1";
            screen.StockItemScanCommand.Execute(null);
            var scan = Sent<GetScannedIssueNoteRequest>();
            Assert.Equal("ISS1", scan.UniqueCode);
            Assert.True(scan.NotReceivedOnly);
            screen.ReceiveCommand.Execute(null);
            Assert.StartsWith("Following stock/s have no store location selected", (string)Notices.Single().Content);

            // Receiving needs an item chosen first; the store-location screen is then opened for
            // that item.
            screen.SelectedStockItem = screen.RecievedStockList.Single();
            screen.AddStoreLocationCommand.Execute(null);
            // Store locations are looked up by the issue's IssueToLocationId, which is _shelf's
            // area.
            Assert.Equal(_shelf.StockAreaLocationId, Sent<GetStoreLocationsByAreaLocationRequest>().AreaLocationId);
            // The quantity required, 4, is offered on the location screen.
            Assert.Equal(4, location.Quantity);
            location.SelectedStoreLocationId = _shelf.Id;
            location.OkCommand.Execute(null);

            // Putting all 4 on _shelf leaves 0 remaining, so the second Receive raises no notice
            // and Notices stays at one.
            Assert.Equal(0, screen.RecievedStockList.Single().RemainingQuantity);
            screen.ReceiveCommand.Execute(null);
            Assert.Single(Notices);
            Assert.Empty(AllSent<SaveReceiveStockListRequest>());
        }

        [Fact]
        public void AQuickIssueGoesBetweenTwoDifferentAreasAndItsScannedStockIsIssuedByAnOperator()
        {
            var picker = (SelectQuickIssueLocationViewModel)Screen<ISelectQuickIssueLocationViewModel>("SelectQuickIssueLocationView");
            var issue = (StockQuickIssueViewModel)Screen<IStockQuickIssueViewModel>("StockQuickIssueView");
            var storeLocations = Parts.AddView("SelectPickListStoreLocationView");
            var theatres = new StockAreaLocationHeaderDTO { Id = Guid.NewGuid(), LocationName = "Theatres" };
            var stores = new StockAreaLocationHeaderDTO { Id = Guid.NewGuid(), LocationName = "Main Stores" };
            StandInServer.SetAnswer<GetStockAreaLocationsRequest>(new StockAreaLocationListResponse { Entities = new List<StockAreaLocationHeaderDTO> { theatres, stores } });
            // IsQuickIssue=true in the query opens the picker for a quick issue.
            Parts.Navigate("PopupRegion", "SelectQuickIssueLocationView?IsQuickIssue=true");

            // StockAreaLocationList is sorted by name, although the answer lists Theatres first.
            Assert.Equal(new[] { "Main Stores", "Theatres" }, picker.StockAreaLocationList.Select(l => l.LocationName));
            picker.IssueFromAreaLocationId = stores.Id;
            // From and to are the same area, which OK refuses with a notice.
            picker.IssueToAreaLocationId = stores.Id;
            picker.OKCommand.Execute(null);
            Assert.StartsWith("Issue from location and to location are same.", (string)Notices.Single().Content);
            picker.IssueToAreaLocationId = theatres.Id;
            picker.OKCommand.Execute(null);

            StandInServer.SetAnswer<SearchStockForIssueRequest>(new StockForIssueSearchResponse
            {
                ScanStockItemResult = new ScanStockItemResultDTO { Status = ScanStatusEnum.Success, StockItem = new StockItemHeaderDTO { Id = StockItemId, Description = "Gauze Swab" } }
            });
            issue.ScannedCode = "ST1";
            issue.StockItemScanCommand.Execute(null);

            // The stock search is sent for the issue-from area, Main Stores, not the issue-to
            // area.
            Assert.Equal(stores.Id, Sent<SearchStockForIssueRequest>().AreaLocationId);
            Assert.Single(storeLocations.NavigatedTo);
            // Publishing this event takes the place of the store-location picker returning its
            // choice. TotalQuantity becomes the IssueQuantity of 5, not the RemainingQuantity of
            // 8.
            Parts.Events.GetEvent<CompositePresentationEvent<IssueStockDTO>>().Publish(new IssueStockDTO
            {
                StockId = StockItemId, StockDescription = "Gauze Swab",
                StoreLocations = new List<IssueStockStoreLocationDTO> { new IssueStockStoreLocationDTO { IsPrimary = true, IssueQuantity = 5, RemainingQuantity = 8 } }
            });
            Assert.Equal(5, issue.IssueStocks.Single().TotalQuantity);
            issue.QuickIssueCommand.Execute(null);

            Assert.Equal(theatres.Id, issue.Model.IssueToLocationId);
            Assert.Empty(AllSent<SaveStockIssueListRequest>());
            Assert.Equal(PermissionEnum.Stock_CreateStockIssue, OperatorScans.Single().PermissionsRequired.Single());
        }

        [Fact]
        public void ReceivedStockIsSearchedForTheItemFromTheFirstSearchAndEditingOrRemovingItNeedsAnOperator()
        {
            var screen = (StockModuleManagementViewModel)Screen<IStockModuleManagementViewModel>("StockModuleManagementView");
            var searchedFor = new List<Guid>();
            // Records the filter's StockId at each change of Results. One entry below means the
            // screen searched once, for the item from the region context.
            screen.PropertyChanged += (s, e) => { if (e.PropertyName == "Results") searchedFor.Add(screen.Filter.StockId); };
            var received = new ReceiveStockHeaderDTO { Id = Guid.NewGuid(), StoreLocationId = _shelf.Id };
            StandInServer.SetAnswer<SearchReceiveStockRequest>(new ReceiveStockSearchResponse { Entities = new List<ReceiveStockHeaderDTO> { received }, TotalNumberOfRecords = 1 });
            // The item comes from the region context, set before navigating, not from the query.
            Parts.Regions.Regions["PopupRegion"].Context = new ReceiveStockSummaryDTO { Id = StockItemId };
            Parts.Navigate("PopupRegion", "StockModuleManagementView?IsForWholeSite=true");

            var search = Sent<SearchReceiveStockRequest>().EntityFilter;
            Assert.Equal(new[] { StockItemId }, searchedFor);
            // IsForWholeSite=true in the query becomes IncludeForWholeSite in the search.
            Assert.True(search.IncludeForWholeSite);
            screen.SelectedResult = screen.Results.Single();
            screen.EditStockCommand.Execute(null);
            screen.TransferStockCommand.Execute(null);
            screen.DeactivateCommand.Execute(null);
            // Only confirming the question leads on to the DeleteReceiveStock scan, the third of
            // the three scans expected.
            Questions.Single().CallbackWithConfirmation(true);

            Assert.Equal(new[] { PermissionEnum.ManageStock, PermissionEnum.TransferWholeSite, PermissionEnum.DeleteReceiveStock },
                OperatorScans.Select(s => s.PermissionsRequired.Single()).ToArray());
            Assert.Empty(AllSent<RemoveReceiveStockRequest>());
        }

        [Fact]
        public void AReceiptIsLoadedForEditingAndAnItemForTransferAndBothSavesNeedAnOperatorButNotAMoveOfMoreThanRemains()
        {
            var edit = (StockModuleManagementEditViewModel)Screen<IStockModuleManagementEditViewModel>("StockModuleManagementEditView");
            var transfer = (StockTransferStockItemViewModel)Screen<IStockTransferStockItemViewModel>("StockTransferStockItemView");
            var receipt = new ReceiveStockFullDTO { Id = Guid.NewGuid(), StockAreaLocationId = _shelf.StockAreaLocationId, ReceivedQuantity = 4 };
            StandInServer.SetAnswer<GetReceiveStockRequest>(new ReceiveStockResponse { Entity = receipt });
            StandInServer.SetAnswer<GetStoreLocationsByAreaLocationRequest>(new StoreLocationListResponse { Entities = new List<StoreLocationHeaderDTO> { _shelf } });
            StandInServer.SetAnswer<GetStockItemForTransferRequest>(new StockItemTransferResponse { Entity = new TransferStockItemDTO { Quantity = 4, RemainingQuantity = 4, FromStoreLocationId = Guid.NewGuid(), ToStoreLocationId = _shelf.Id } });

            Parts.Navigate("PopupRegion", "StockModuleManagementEditView?id=" + receipt.Id);
            // The id in the query is sent as the receipt's EntityId, and store locations are then
            // looked up for the receipt's area.
            Assert.Equal(receipt.Id, Sent<GetReceiveStockRequest>().EntityId);
            Assert.Equal(_shelf.StockAreaLocationId, Sent<GetStoreLocationsByAreaLocationRequest>().AreaLocationId);
            edit.Save();

            Parts.Navigate("MainRegion", "StockTransferStockItemView?id=" + receipt.Id);
            Assert.Equal(receipt.Id, Sent<GetStockItemForTransferRequest>().EntityId);
            // A quantity of 5 is more than the RemainingQuantity of 4, so this save asks for no
            // scan. Only the save with 4 does, which gives two scans in all with the edit's.
            transfer.Quantity = 5;
            transfer.Save();
            transfer.Quantity = 4;
            transfer.Save();

            Assert.Equal(new[] { PermissionEnum.StockAreaModuleManagementView, PermissionEnum.ReceiveStockView }, OperatorScans.Select(s => s.PermissionsRequired.Single()).ToArray());
            Assert.Empty(AllSent<SaveReceiveStockRequest>());
            Assert.Empty(AllSent<SaveStockItemTransferRequest>());
        }

        [Fact]
        public void AReceiptWithNoAreaTakesTheStoreLocationPickedInTheLookup()
        {
            var edit = (StockModuleManagementEditViewModel)Screen<IStockModuleManagementEditViewModel>("StockModuleManagementEditView");
            var lookup = Parts.AddView("ScanStoreLocationLookUpView");
            // The receipt has no StockAreaLocationId, so no store locations are fetched by area
            // and the choice comes from the lookup instead.
            var receipt = new ReceiveStockFullDTO { Id = Guid.NewGuid(), ReceivedQuantity = 4 };
            StandInServer.SetAnswer<GetReceiveStockRequest>(new ReceiveStockResponse { Entity = receipt });
            Parts.Navigate("PopupRegion", "StockModuleManagementEditView?id=" + receipt.Id);

            edit.StoreLocationLookUpCommand.Execute(null);
            // Publishing this event takes the place of the lookup returning the chosen location,
            // which becomes the selected location and the only entry in StoreLocationList.
            Parts.Events.GetEvent<CompositePresentationEvent<StoreLocationLookupDTO>>().Publish(new StoreLocationLookupDTO { StoreLocationId = _shelf.Id, StoreLocation = "Shelf A" });

            Assert.Single(lookup.NavigatedTo);
            Assert.Empty(AllSent<GetStoreLocationsByAreaLocationRequest>());
            Assert.Equal(_shelf.Id, edit.SelectedStoreLocationId);
            Assert.Equal("Shelf A", edit.StoreLocationList.Single().StoreLocation);
        }
    }
}
