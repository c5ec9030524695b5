/*
 * Drives the transfer ribbon's management screens through their view models: store locations and
 * their barcode book, non-tracked pack maintenance, packs in the SSD, and transfer note reprints.
 * Each test follows the same pattern. It primes StandInServer with a canned response per request
 * type and opens a screen in PopupRegion by view name, passing a query string or a workstation
 * DTO. It then runs commands and checks four things: the requests sent, the views navigated to,
 * the permissions of raised operator scans, and the confirmations shown. xUnit builds a new class
 * instance for each test, so each test gets its own ScreenKit, disposed after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Prism.Events;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Modules.Printing.DataServices;
using SyvaVan.Client.Modules.Printing.Services;
using SyvaVan.Client.Modules.SettingsManagement.CustomValidation;
using SyvaVan.Client.Modules.Transfer.Services;
using SyvaVan.Client.Modules.Transfer.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Requests.Transfer;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.Responses.Transfer;
using SyvaVan.Common.TransferObjects.Despatch;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common.TransferObjects.Transfer;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.Transfer
{
    /// <summary>
    /// The transfer ribbon's own screens: store locations and their barcodes, non-tracked pack
    /// maintenance, transfer note reprints and the packs held in the SSD.
    /// </summary>
    public sealed class TransferManagementTests : IDisposable
    {
        /// <summary>
        /// Static, so every test in the class shares one transfer point id per run. It goes into
        /// query strings and workstation DTOs, and the tests check that search filters and requests
        /// carry it back.
        /// </summary>
        private static readonly Guid TransferPoint = Guid.NewGuid();
        private readonly ScreenKit _kit;

        public TransferManagementTests()
        {
            // Only these view models, the store location validator and the print, report data and
            // barcode services are handed to the kit, together with the single region the screens
            // open in.
            _kit = new ScreenKit(new[]
            {
                typeof(TransferStoreManagementViewModel), typeof(TransferStoreAddEditViewModel), typeof(OffsiteStoreLocationUniqueValidator),
                typeof(TransferMaintenanceViewModel), typeof(TransferReprintViewModel), typeof(TransferItemsInSSDViewModel),
                typeof(TransferPrintService), typeof(DirectPrintService), typeof(LocalReportDataService),
                typeof(EmbeddedPrintService), typeof(EmbeddedPrintDisplayService), typeof(BarcodeService)
            }, "PopupRegion");
        }

        /// <summary>
        /// Called by xUnit after each test, releasing that test's kit.
        /// </summary>
        public void Dispose()
        {
            _kit.Dispose();
        }

        [Fact]
        public void StoreLocationsOfTheTransferPointAreListedAndTheirBarcodeBookPrintedByCode()
        {
            var shelf = new OffsiteStoreLocationHeaderDTO { Id = Guid.NewGuid(), Description = "Shelf A", IsActive = true };
            // One active location comes back, so the list is expected to hold exactly that
            // instance.
            StandInServer.SetAnswer<SearchOffsiteStoreLocationRequest>(new OffsiteStoreLocationSearchResponse { Entities = new List<OffsiteStoreLocationHeaderDTO> { shelf } });
            // One barcode row is answered, which is what the single-barcode assertion on the book
            // model counts.
            StandInServer.SetAnswer<SearchOffsiteStoreLocationBarcodeRequest>(new BarcodeBookSearchResponse { Entities = new List<ReportBarcodeDTO> { new ReportBarcodeDTO() } });
            // Registering the report view lets its NavigatedTo record show whether the print
            // command opened it.
            var book = _kit.Parts.AddView("BarcodeBookReportView");

            // The query string carries the transfer point id and TPName. The header is built from
            // TPName, which here gives "Store Locations At Ward 7".
            var stores = (TransferStoreManagementViewModel)_kit.Open<ITransferStoreManagementViewModel>("PopupRegion", "TransferStoreManagementView", null, "?id=" + TransferPoint + "&TPName=Ward 7");

            // Single() makes this fail unless opening the screen sent exactly one location search,
            // and that search must be filtered by the transfer point from the query.
            Assert.Equal(TransferPoint, ScreenKit.Sent<SearchOffsiteStoreLocationRequest>().Single().EntityFilter.TransferPointId);
            Assert.Equal("Store Locations At Ward 7", stores.StoreLocationGroupHeader);
            Assert.Same(shelf, stores.Results.Single());

            // Prints the barcode book ordered by code. It is checked below through OrderBy being
            // "Code" and the title "Store Location".
            stores.PrintBarcodeCodeCommand.Execute(null);

            Assert.Equal(TransferPoint, ScreenKit.Sent<SearchOffsiteStoreLocationBarcodeRequest>().Single().EntityFilter.TransferPointId);
            Assert.Single(book.NavigatedTo);
            // The book's data is read from the popup region's context, so the print path hands the
            // ReportBarcodeBookDTO over as navigation context.
            var model = (ReportBarcodeBookDTO)_kit.Parts.Regions.Regions["PopupRegion"].Context;
            Assert.Equal("Code", model.OrderBy);
            Assert.Equal("Store Location", model.ReportTitle);
            Assert.Single(model.Barcodes);
        }

        [Fact]
        public void TheSelectedLocationShowsItsPacksButWithoutPermissionsItCannotBeAddedEditedOrRemoved()
        {
            // No locations are answered, so the name-ordered print starts out disabled.
            StandInServer.SetAnswer<SearchOffsiteStoreLocationRequest>(new OffsiteStoreLocationSearchResponse { Entities = new List<OffsiteStoreLocationHeaderDTO>() });
            var heldThere = new OffsiteReceivedDTO { Id = Guid.NewGuid(), UniqueCode = "PK1" };
            StandInServer.SetAnswer<SearchOffsiteReceivedRequest>(new OffsiteReceivedSearchResponse { Entities = new List<OffsiteReceivedDTO> { heldThere } });
            var stores = (TransferStoreManagementViewModel)_kit.Open<ITransferStoreManagementViewModel>("PopupRegion", "TransferStoreManagementView", null, "?id=" + TransferPoint + "&TPName=Ward 7");
            Assert.False(stores.PrintBarcodeNameCommand.CanExecute(null));

            var shelf = new OffsiteStoreLocationHeaderDTO { Id = Guid.NewGuid(), IsActive = true };
            // Selecting a location sends a pack search scoped to both that location and the
            // transfer point, and the answered pack becomes the Packs list.
            stores.SelectedResult = shelf;

            var packsThere = ScreenKit.Sent<SearchOffsiteReceivedRequest>().Single().EntityFilter;
            Assert.Equal(shelf.Id, packsThere.StoreLocationId);
            Assert.Equal(TransferPoint, packsThere.TransferPointId);
            Assert.Same(heldThere, stores.Packs.Single());

            // Per the test's name no permissions are held, so add, edit and deactivate all stay
            // disabled even with a location selected.
            Assert.False(stores.AddCommand.CanExecute(null));
            Assert.False(stores.EditCommand.CanExecute(null));
            Assert.False(stores.DeactivateCommand.CanExecute(null));
        }

        [Fact]
        public void AStoreLocationIsLoadedForEditingAndItsSaveAwaitsTheOperatorScan()
        {
            var shelf = new OffsiteStoreLocationDTO { Id = Guid.NewGuid(), Description = "Shelf A", TransferPointId = TransferPoint };
            StandInServer.SetAnswer<GetOffsiteStoreLocationRequest>(new OffsiteStoreLocationResponse { Entity = shelf });
            // An id in the query puts the screen in edit mode, and it loads the location with a
            // get request for that id.
            var edit = (TransferStoreAddEditViewModel)_kit.Open<ITransferStoreAddEditViewModel>("PopupRegion", "TransferStoreAddEditView", null, "?id=" + shelf.Id + "&TransferPointId=" + TransferPoint);

            Assert.Equal(shelf.Id, ScreenKit.Sent<GetOffsiteStoreLocationRequest>().Single().EntityId);
            Assert.Equal("Shelf A", edit.Description);

            edit.Description = "Shelf B";
            // Save first checks the name with GetExistingOffsiteStoreLocationRequest, using the
            // edited description, and then asks for an operator scan instead of saving.
            edit.SaveCommand.Execute(null);

            Assert.Equal("Shelf B", ScreenKit.Sent<GetExistingOffsiteStoreLocationRequest>().Last().StoreLocation.Description);
            // ScannedFor lists the permission of each scan raised, and here it holds only the edit
            // permission. No save request goes out while that scan is unanswered.
            Assert.Equal(new[] { PermissionEnum.TransferStoreLocationEdit }, _kit.ScannedFor());
            Assert.Empty(ScreenKit.Sent<SaveOffsiteStoreLocationRequest>());
        }

        [Fact]
        public void ANewStoreLocationWithoutANameOrWithATakenNameIsNotSaved()
        {
            // Without an id the screen is in add mode, titled for adding, and the new model takes
            // its transfer point from the query.
            var add = (TransferStoreAddEditViewModel)_kit.Open<ITransferStoreAddEditViewModel>("PopupRegion", "TransferStoreAddEditView", null, "?TransferPointId=" + TransferPoint);
            Assert.Equal("Add Store Location", add.Title);
            Assert.Equal(TransferPoint, add.Model.TransferPointId);

            // The first save has no description, and the assertions below expect it to go no
            // further.
            add.SaveCommand.Execute(null);
            // The existing-name answer is set only after the empty save, so it applies to the
            // second attempt. "Shelf A" is reported as taken, and that save is refused as well.
            StandInServer.SetAnswer<GetExistingOffsiteStoreLocationRequest>(new OffsiteStoreLocationResponse { Entity = new OffsiteStoreLocationDTO { Description = "Shelf A" } });
            add.Description = "Shelf A";
            add.SaveCommand.Execute(null);

            // Neither refused save raised an operator scan or sent a save request.
            Assert.Empty(_kit.OperatorScans);
            Assert.Empty(ScreenKit.Sent<SaveOffsiteStoreLocationRequest>());
        }

        [Fact]
        public void NonTrackedPackMaintenanceListsOnlyThemAndRemovesOrRecountsTheSelectedOnes()
        {
            var gloves = new OffsiteReceivedDTO { Id = Guid.NewGuid(), UniqueCode = "NT1", Quantity = 4 };
            StandInServer.SetAnswer<SearchOffsiteReceivedRequest>(new OffsiteReceivedSearchResponse { Entities = new List<OffsiteReceivedDTO> { gloves } });
            var maintenance = _kit.Open<ITransferMaintenanceViewModel>("PopupRegion", "TransferMaintenanceView");
            // The maintenance search always asks for NvalneNixableOnly packs. With nothing
            // selected, removal is disabled.
            Assert.True(ScreenKit.Sent<SearchOffsiteReceivedRequest>().Single().EntityFilter.NvalneNixableOnly);
            Assert.False(maintenance.RemovePackCommand.CanExecute(null));

            maintenance.SelectedResult = gloves;
            maintenance.SetSelectedResults(new[] { gloves });
            // Plays the quantity dialog. It checks that the dialog was given the current quantity
            // of 4, then confirms with 6, so the recount request must carry 6.
            _kit.Parts.Events.GetEvent<ShowEditQuantityEvent>().Subscribe(e =>
            {
                Assert.Equal(4, e.Content);
                e.Callback(true, 6);
            });
            maintenance.EditQuantityCommand.Execute(null);
            // Removal uses the kit's default confirmation answer, which confirms here, unlike the
            // next test.
            maintenance.RemovePackCommand.Execute(null);

            var recount = ScreenKit.Sent<TransferUpdateQuantityRequest>().Single();
            Assert.Equal(gloves.Id, recount.EntityId);
            Assert.Equal(6, recount.Quantity);
            // The removal confirmation is titled for non-trackable items.
            Assert.Equal("Remove Non Trackable Items", _kit.Confirmations.Single().Title);
            // The removal request carries the ids of the multi-selection.
            Assert.Equal(new[] { gloves.Id }, ScreenKit.Sent<TransferRemovePacksRequest>().Single().EntityIds);
            // Three searches in all: the one on opening and two more after the recount and removal
            // commands.
            Assert.Equal(3, ScreenKit.Sent<SearchOffsiteReceivedRequest>().Length);
        }

        [Fact]
        public void RemovingNonTrackedPacksThatIsNotConfirmedSendsNothing()
        {
            // The pack never comes from a search; it is placed in the selection directly.
            var gloves = new OffsiteReceivedDTO { Id = Guid.NewGuid(), UniqueCode = "NT1", Quantity = 4 };
            var maintenance = _kit.Open<ITransferMaintenanceViewModel>("PopupRegion", "TransferMaintenanceView");
            // Declines the removal confirmation.
            _kit.ConfirmAnswer = false;
            maintenance.SetSelectedResults(new[] { gloves });

            maintenance.RemovePackCommand.Execute(null);

            // A declined confirmation sends no removal request.
            Assert.Empty(ScreenKit.Sent<TransferRemovePacksRequest>());
        }

        [Fact]
        public void ThePacksInTheSSDAreListedAndListedAgainWhenTheRefreshIsRestarted()
        {
            var pack = new SSDPackHeaderDTO { Id = Guid.NewGuid() };
            // One pack with a matching total is answered, so the first page holds exactly that
            // pack.
            StandInServer.SetAnswer<SearchTransferSSDPackRequest>(new TransferSSDPackSearchResponse { Entities = new List<SSDPackHeaderDTO> { pack }, TotalNumberOfRecords = 1 });
            var packs = _kit.Open<ITransferItemsInSSDViewModel>("PopupRegion", "TransferItemsInSSDView");
            // Opening the screen sends one search on its own.
            Assert.Single(ScreenKit.Sent<SearchTransferSSDPackRequest>());
            Assert.Same(pack, packs.Results.Single());

            // Restarting the refresh through RefreshTimerControlEvent brings a second search
            // straight away, with no timer tick needed.
            _kit.Parts.Events.GetEvent<RefreshTimerControlEvent>().Publish(RefreshTimerControlEnum.Start);

            Assert.Equal(2, ScreenKit.Sent<SearchTransferSSDPackRequest>().Length);
        }

        [Fact]
        public void AReprintIsFoundByFilterAndOpensThePrintOptionsForTheChosenTransfer()
        {
            var note = new TransferReprintDTO { Id = Guid.NewGuid(), UniqueCode = "TRF1" };
            StandInServer.SetAnswer<SearchTransferReprintRequest>(new TransferReprintSearchResponse { Entities = new List<TransferReprintDTO> { note } });
            // Both popups are registered so the test can see which of them the commands navigate
            // to.
            var filterView = _kit.Parts.AddView("TransferReprintFilterView");
            var printView = _kit.Parts.AddView("TransferPrintView");
            // The workstation is passed as the screen's context. IsDisplayPrintOption makes
            // printing open the print options view rather than print directly.
            var workstation = new TransferWorkstationDTO { TransferPointId = TransferPoint, IsDisplayPrintOption = true };
            var reprint = _kit.Open<ITransferReprintViewModel>("PopupRegion", "TransferReprintView", workstation);
            // Unlike the other lists, the reprint screen does not search on opening; it waits for
            // a filter.
            Assert.Empty(ScreenKit.Sent<SearchTransferReprintRequest>());

            reprint.FilterCommand.Execute(null);
            Assert.Single(filterView.NavigatedTo);
            // The filter popup is handed a TransferReprintFilterDTO as its context.
            var filter = (TransferReprintFilterDTO)_kit.Parts.Regions.Regions["PopupRegion"].Context;
            filter.UniqueCode = "TRF1";
            // Publishing the edited filter on its CompositePresentationEvent is what makes the
            // reprint screen search with it.
            _kit.Parts.Events.GetEvent<CompositePresentationEvent<TransferReprintFilterDTO>>().Publish(filter);

            Assert.Equal("TRF1", ScreenKit.Sent<SearchTransferReprintRequest>().Single().EntityFilter.UniqueCode);
            // Printing stays disabled until a result is selected.
            Assert.False(reprint.PrintCommand.CanExecute(null));
            reprint.SelectedResult = reprint.Results.Single();
            reprint.PrintCommand.Execute(null);
            // The print view receives the chosen transfer's id as its "id" parameter.
            Assert.Equal(note.Id.ToString(), printView.NavigatedTo.Single().Parameters["id"]);
        }

        [Fact]
        public void AScannedPackPrintsItsTransferNoteStraightAwayWhenTheWorkstationPrintsCopiesAndAFailedScanPrintsNothing()
        {
            var transferId = Guid.NewGuid();
            StandInServer.SetAnswer<GetTransferPrintRequest>(new TransferPrintResponse { IsSuccess = false });
            // This workstation has DefaultCopies set and no print-option flag. Per the test's
            // name, a successful scan then prints at once instead of opening a popup.
            var workstation = new TransferWorkstationDTO { TransferPointId = TransferPoint, DefaultCopies = 2 };
            var reprint = (TransferReprintViewModel)_kit.Open<ITransferReprintViewModel>("PopupRegion", "TransferReprintView", workstation);

            // A failed scan result carries no InvoiceId, and no print request is expected from it.
            StandInServer.SetAnswer<GetTransferReprintPackRequest>(new TransferReprintPackScanResponse { Entity = new TransferReprintPackScanResultDTO { Status = ScanStatusEnum.Failure, Information = "No transfer" } });
            reprint.ScannedCode = "PK0";
            reprint.DoScan.Execute(null);
            Assert.Empty(ScreenKit.Sent<GetTransferPrintRequest>());

            // A successful scan names the transfer through InvoiceId, and the print request asks
            // for exactly that id.
            StandInServer.SetAnswer<GetTransferReprintPackRequest>(new TransferReprintPackScanResponse { Entity = new TransferReprintPackScanResultDTO { Status = ScanStatusEnum.Success, InvoiceId = transferId } });
            reprint.ScannedCode = "PK1";
            reprint.DoScan.Execute(null);

            // Both scanned codes are sent, in scan order, whatever the outcome of the first.
            Assert.Equal(new[] { "PK0", "PK1" }, ScreenKit.Sent<GetTransferReprintPackRequest>().Select(r => r.ScannedCode));
            Assert.Equal(transferId, ScreenKit.Sent<GetTransferPrintRequest>().Single().EntityId);
            Assert.Equal(ScanStatusEnum.Success, reprint.LastScanResult.Status);
        }
    }
}
