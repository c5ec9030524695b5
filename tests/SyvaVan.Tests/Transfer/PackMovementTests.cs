/*
 * Opens the transfer module's popups through MEF-composed parts and checks what they send, raise
 * and publish. Each test first scripts the server's answers with StandInServer.SetAnswer, and
 * subscribes to the Prism event the screen publishes on success. It then opens the screen by
 * navigating the popup region with a region context and query parameters. The scripted answers
 * must be in place before the screen opens, because the requests are already in ScreenKit.Sent
 * straight after Open returns. xUnit builds a new instance, and so a new ScreenKit, for each test
 * and disposes it afterwards, so StandInServer and the settings cache start empty for every test.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Modules.Autoclave.ViewModels;
using SyvaVan.Client.Modules.CrossModule.ViewModels;
using SyvaVan.Client.Modules.Printing.DataServices;
using SyvaVan.Client.Modules.Printing.Services;
using SyvaVan.Client.Modules.Transfer.Events;
using SyvaVan.Client.Modules.Transfer.Services;
using SyvaVan.Client.Modules.Transfer.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Requests.Despatch;
using SyvaVan.Common.Requests.Transfer;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.Responses.Despatch;
using SyvaVan.Common.Responses.Transfer;
using SyvaVan.Common.Responses.Washer;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Despatch;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Transfer;
using SyvaVan.Tests.Infrastructure;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.Transfer
{
    /// <summary>
    /// The popups around the receive, deliver and transfer screens: the next transfer point
    /// chosen before a transfer, a trolley's or a delivery note's packs checked against this
    /// transfer point, and the transfer note printed. (The receive, deliver, transfer, return and
    /// trolley load screens themselves set WPF colour converters as they are built; the trolley
    /// load and the return are made here without that constructor: their base class's constructor
    /// and MEF's imports run, and the lists the constructor would make are given.)
    /// </summary>
    public sealed class PackMovementTests : IDisposable
    {
        /// <summary>
        /// Static, so every test in the run shares the same ids; the tests compare what the screens
        /// send and keep against its TransferPointId.
        /// </summary>
        private static readonly TransferWorkstationDTO Workstation = new TransferWorkstationDTO { Id = Guid.NewGuid(), TransferPointId = Guid.NewGuid(), TransferPointName = "Ward 7" };
        private readonly ScreenKit _kit;

        public PackMovementTests()
        {
            // Because "PopupRegion" is named, ScreenKit adds it as an AllActiveRegion, so each
            // popup opened stays active over the last. The types listed are the only parts
            // composed besides ClientParts' own.
            _kit = new ScreenKit(new[]
            {
                typeof(TransferReceivePackTrolleyViewModel), typeof(ConfirmDeliveryNoteReceiveViewModel), typeof(ConfirmDeliveryNoteForwardViewModel), typeof(LookupsDataService),
                typeof(SelectTransferPointViewModel),
                typeof(TransferPrintViewModel), typeof(TransferPrintService), typeof(DirectPrintService), typeof(LocalReportDataService),
                typeof(EmbeddedPrintService), typeof(EmbeddedPrintDisplayService), typeof(BarcodeService)
            }, "PopupRegion");
        }

        public void Dispose()
        {
            // Deactivates every active-aware view so no refresh timer keeps running, then clears
            // the settings cache and StandInServer's answers and requests.
            _kit.Dispose();
        }

        /// <summary>
        /// The transfer point given decides whether a pack counts as for this workstation or for
        /// elsewhere. Each call makes a new PackId, so two packs never collide.
        /// </summary>
        private static ScanPackTransferReceiveDTO PackFor(Guid transferPoint, string code)
        {
            return new ScanPackTransferReceiveDTO
            {
                Status = ScanStatusEnum.Success,
                SendToTransferPointId = transferPoint,
                Pack = new PackTrackingTransferReceiveDTO { PackId = Guid.NewGuid(), UniqueCode = code, IsTrackable = true, Quantity = 1 }
            };
        }

        [Fact]
        public void ATrolleysPacksAreListedAndThoseForThisTransferPointAreReceived()
        {
            var trolleyId = Guid.NewGuid();
            var here = PackFor(Workstation.TransferPointId, "PK1");
            var elsewhere = PackFor(Guid.NewGuid(), "PK2");
            // One pack is for this transfer point and one is not, and none failed, so any notice
            // can only come from the location check.
            StandInServer.SetAnswer<GetPacksForTransferReceiveByTrolleyRequest>(new TransferReceiveTrolleyResponse
            {
                IsSuccess = true,
                Results = new ScanPackTransferReceiveTrolleyListDTO { Trolley = new TrolleyFullDTO { Description = "Trolley 4", AssociatedTransferPoints = new List<ForeignKeyItem>() }, InvoiceRef = "DN7", PacksToAdd = new List<ScanPackTransferReceiveDTO> { here, elsewhere }, FailedPacks = new List<PackBasicInfoDTO>() }
            });
            // Settings clears the settings cache and rebuilds the defaults plus this flag, so the
            // screen reads the check as enabled.
            _kit.Settings(new Dictionary<SettingEnum, object> { { SettingEnum.FACILITY_ITEM_TRANSFERS_FRONT_DESK_RECEIVE_LOCATION_CHECK_ENABLED, true } });
            ScanPackTransferReceiveTrolleyListDTO received = null;
            _kit.Parts.Events.GetEvent<TransferReceiveTrolleyEvent>().Subscribe(r => received = r);

            // The trolley id travels in the query, and Workstation becomes the popup region's
            // context.
            var trolley = (TransferReceivePackTrolleyViewModel)_kit.Open<ITransferReceivePackTrolleyViewModel>("PopupRegion", "TransferReceivePackTrolleyView", Workstation, "?id=" + trolleyId);

            // The lookup is sent during navigation, carrying the id parsed from the query.
            Assert.Equal(trolleyId, ScreenKit.Sent<GetPacksForTransferReceiveByTrolleyRequest>().Single().TrolleyId);
            Assert.Equal("DN7", trolley.InvoiceRef);
            Assert.Equal(2, trolley.Packs.Count);
            // Single also proves that exactly one notice is raised, although only one of the two
            // packs differs from this transfer point.
            Assert.Equal("Not all Items have this location as their default location", _kit.Notices.Single().Content);
            Assert.True(trolley.ShowReceiveForCurrentLocButton);

            trolley.ReceiveCurrentlocationCommand.Execute(null);

            // Only the pack addressed to Workstation.TransferPointId is published. Assert.Same
            // shows it is the very object from the server answer.
            Assert.Same(here, received.PacksToAdd.Single());
            Assert.Equal("Trolley 4", received.Trolley.Description);
        }

        [Fact]
        public void ADeliveryNotesValidPacksAreReceivedAndTheUserIsToldWhenSomeAreForElsewhere()
        {
            var here = PackFor(Workstation.TransferPointId, "PK1");
            var elsewhere = PackFor(Guid.NewGuid(), "PK2");
            // Two packs can be received, one of them addressed elsewhere, and one pack failed with
            // a comment.
            StandInServer.SetAnswer<GetPacksForTransferReceiveByInvoiceRequest>(new TransferReceiveScannedInvoiceResponse
            {
                IsSuccess = true,
                Results = new ScanPackTransferReceiveListDTO
                {
                    ReferenceCode = "DN7",
                    PacksToAdd = new List<ScanPackTransferReceiveDTO> { here, elsewhere },
                    FailedPacks = new List<PackBasicInfoDTO> { new PackBasicInfoDTO { UniqueCode = "PK3", Comment = "Not despatched" } }
                }
            });
            ScanPackTransferReceiveListDTO received = null;
            _kit.Parts.Events.GetEvent<DeliveryNoteSelectionEvent>().Subscribe(r => received = r);

            var note = (ConfirmDeliveryNoteReceiveViewModel)_kit.Open<IConfirmDeliveryNoteReceiveViewModel>("PopupRegion", "ConfirmDeliveryNoteReceiveView", Workstation, "?Notes=DN7");

            Assert.Equal("DN7", ScreenKit.Sent<GetPacksForTransferReceiveByInvoiceRequest>().Single().ReferenceCode);
            // The count is 2 packs to add plus 1 failed pack, which shows failed packs are listed
            // alongside valid ones.
            Assert.Equal(3, note.Packs.Count);
            // Contains rather than Single, so other notices raised on opening do not break the
            // check.
            Assert.Contains(_kit.Notices, n => n.Content.ToString() == "Not all Items sent to this location");

            note.ReceiveCommand.Execute(null);

            // Unlike the trolley, the delivery note passes on both packs, including the one
            // addressed elsewhere.
            Assert.Equal(new[] { here, elsewhere }, received.PacksToAdd);
            Assert.Equal("DN7", received.ReferenceCode);
        }

        [Fact]
        public void AnUnknownDeliveryNoteIsReportedAndNothingIsReceived()
        {
            // A failed answer with no Results; its FailureReason is expected to reach the user
            // word for word.
            StandInServer.SetAnswer<GetPacksForTransferReceiveByInvoiceRequest>(new TransferReceiveScannedInvoiceResponse { IsSuccess = false, FailureReason = "No delivery note DN9" });
            var received = false;
            _kit.Parts.Events.GetEvent<DeliveryNoteSelectionEvent>().Subscribe(r => received = true);

            var note = (ConfirmDeliveryNoteReceiveViewModel)_kit.Open<IConfirmDeliveryNoteReceiveViewModel>("PopupRegion", "ConfirmDeliveryNoteReceiveView", Workstation, "?Notes=DN9");

            // Single: the failure raises exactly one notice.
            var notice = _kit.Notices.Single();
            Assert.Equal("Reference Check Failed", notice.Title);
            Assert.Equal("No delivery note DN9", notice.Content);
            // With no results, no packs are listed, the receive-all button stays hidden and no
            // selection event is published.
            Assert.Empty(note.Packs);
            Assert.False(note.ShowReceiveAllButton);
            Assert.False(received);
        }

        [Fact]
        public void ADeliveryNotesValidPacksAreForwardedFromThisWorkstationsTransferPoint()
        {
            var valid = new ScanPackTransferTransferDTO { Status = ScanStatusEnum.Success, Pack = new PackTrackingTransferTransferDTO { UniqueCode = "PK1" } };
            // One valid pack and one failed pack.
            StandInServer.SetAnswer<GetPacksForTransferTransferByInvoiceRequest>(new TransferTransferScannedInvoiceResponse
            {
                IsSuccess = true,
                Results = new ScanPackTransferTransferListDTO { ReferenceCode = "DN8", PacksToAdd = new List<ScanPackTransferTransferDTO> { valid }, FailedPacks = new List<PackBasicInfoDTO> { new PackBasicInfoDTO { UniqueCode = "PK3" } } }
            });
            // The workstation's transfer point, which the login gives the workstation (no one is signed in).
            _kit.Parts.Get<IAuthorizationService>().WorkstationTransferPointId = Workstation.TransferPointId;
            ScanPackTransferTransferListDTO forwarded = null;
            _kit.Parts.Events.GetEvent<DeliveryNoteTransferSelectionEvent>().Subscribe(r => forwarded = r);

            var note = (ConfirmDeliveryNoteForwardViewModel)_kit.Open<IConfirmDeliveryNoteForwardViewModel>("PopupRegion", "ConfirmDeliveryNoteForwardView", Workstation, "?Notes=DN8");

            var sent = ScreenKit.Sent<GetPacksForTransferTransferByInvoiceRequest>().Single();
            Assert.Equal("DN8", sent.ReferenceCode);
            // The request carries the transfer point set on IAuthorizationService, not one taken
            // from the region context.
            Assert.Equal(Workstation.TransferPointId, sent.WorkstationTransferPointId);
            // The count is 1 valid plus 1 failed, yet only the valid pack is forwarded below.
            Assert.Equal(2, note.Packs.Count);
            Assert.True(note.ShowReceiveButton);

            note.ReceiveCommand.Execute(null);

            Assert.Same(valid, forwarded.PacksToAdd.Single());
            Assert.Equal("DN8", forwarded.ReferenceCode);
        }

        [Fact]
        public void TransferringOnFirstPicksAnotherTransferPointThenOpensTheTransferScreenForIt()
        {
            var onward = new ForeignKeyItem(Guid.NewGuid(), "Theatres", true);
            // The answer includes the workstation's own transfer point alongside the onward one.
            StandInServer.SetAnswer<GetAllTransferPointsAssociatedToTransferModuleTransferPointDisplayLevelRequest>(new TransferPointListResponse
            {
                Entities = new List<ForeignKeyItem> { new ForeignKeyItem(Workstation.TransferPointId, "Ward 7", true), onward }
            });
            // Registers the transfer screen so that navigation to it is recorded in NavigatedTo.
            var transferScreen = _kit.Parts.AddView("TransferTransferPackView");
            // ThisTP names the current transfer point, which the screen leaves out of its choices.
            var select = _kit.Open<ISelectTransferPointViewModel>("PopupRegion", "SelectTransferPointView", Workstation,
                "?SelectionType=Transfer&FunctionType=TransferOnwards&ThisTP=" + Workstation.TransferPointId);
            var screen = (SelectTransferPointViewModel)select;

            // Only the onward point remains, so ThisTP filtered out "Ward 7".
            Assert.Equal(new[] { onward }, screen.TransferPointList);
            // OK is disabled until a transfer point is chosen.
            Assert.False(screen.OKCommand.CanExecute(null));
            screen.TransferPointId = onward.Id;
            screen.OKCommand.Execute(null);

            // The transfer screen is opened with the chosen point's id and name as parameters.
            var opened = transferScreen.NavigatedTo.Single().Parameters;
            Assert.Equal(onward.Id.ToString(), opened["id"]);
            Assert.Equal("Theatres", opened["TPName"]);
            // The popup region's context is still Workstation, so the transfer screen receives the
            // same workstation.
            Assert.Same(Workstation, _kit.Parts.Regions.Regions["PopupRegion"].Context);
        }

        [Fact]
        public void TheTransferNoteIsLoadedForPrintingAndShownOnScreenWhenNoPrinterIsChosen()
        {
            // DeliveryCopies of 2 is expected to become the screen's copy count.
            var transfer = new TransferDTO { Id = Guid.NewGuid(), UniqueCode = "TRF1", DeliveryCopies = 2 };
            StandInServer.SetAnswer<GetTransferRequest>(new TransferResponse { Entity = transfer });
            // SelectedPrinter "Screen" makes the note show in a view rather than go to PrintsKept.
            var note = new TransferPrintDTO { Transfer = new TransferDTO { Id = transfer.Id, SelectedPrinter = "Screen" } };
            StandInServer.SetAnswer<GetTransferPrintRequest>(new TransferPrintResponse { IsSuccess = true, Entity = note });
            var display = _kit.Parts.AddView("DisplayTransferNoteView");

            // Opened with no region context; only the id in the query drives the
            // GetTransferRequest.
            var print = (TransferPrintViewModel)_kit.Open<ITransferPrintViewModel>("PopupRegion", "TransferPrintView", null, "?id=" + transfer.Id);
            Assert.Equal(transfer.Id, ScreenKit.Sent<GetTransferRequest>().Single().EntityId);
            Assert.Equal(2, print.DeliveryNoteCopies);

            // Calls the print service directly, with no command on the screen.
            _kit.Parts.Get<ITransferPrintService>().PrintTransferNote(transfer.Id);

            Assert.Equal(transfer.Id, ScreenKit.Sent<GetTransferPrintRequest>().Single().EntityId);
            // The display view is told to read its data from the region context rather than load
            // it.
            Assert.Equal("True", display.NavigatedTo.Single().Parameters["DataInContext"]);
            // The print DTO from the answer itself, not a copy, becomes the popup region's
            // context.
            Assert.Same(note, _kit.Parts.Regions.Regions["PopupRegion"].Context);
        }

        /// <summary>
        /// Builds a view model through ClientParts.WithoutItsConstructor and fills each named
        /// private list field, since those lists would otherwise stay null.
        /// </summary>
        private T Screen<T>(params string[] lists)
        {
            var screen = _kit.Parts.WithoutItsConstructor<T>();
            foreach (var list in lists)
            {
                // GetField returns null for a misspelt or non-private name, and SetValue then
                // throws, so a wrong name fails the test at once.
                var field = typeof(T).GetField(list, BindingFlags.Instance | BindingFlags.NonPublic);
                // Activator.CreateInstance needs the field's type to have a public parameterless
                // constructor.
                field.SetValue(screen, Activator.CreateInstance(field.FieldType));
            }
            return screen;
        }

        [Fact]
        public void AnEmptyTrolleyOpensForLoading()
        {
            var trolleyId = Guid.NewGuid();
            // The issue trolley button is hidden and TimeoutTrolleyLoadModule is "0"; both are
            // read when the screen loads.
            _kit.Settings(new Dictionary<SettingEnum, object> { { SettingEnum.DespatchIssueTrolleyButtonVisible, false } },
                new Dictionary<SystemSettingEnum, string> { { SystemSettingEnum.TimeoutTrolleyLoadModule, "0" } });
            StandInServer.SetAnswer<LockTrolleyForLoadRequest>(new LockUnlockResponse { IsSuccess = true });
            StandInServer.SetAnswer<GetDespatchTrolleyLoadRequest>(new DespatchTrolleyLoadResponse { Entity = new DespatchTrolleyPackDTO { Id = trolleyId, DespatchTrolleyName = "Trolley 4" } });
            // AddView registers the constructor-less model under the view name and returns it, so
            // the test can inspect it after navigating.
            var load = _kit.Parts.AddView("TransferTrolleyLoadView", Screen<TransferTrolleyLoadViewModel>("_packs"));

            // The context is set before Navigate so the screen has the workstation when it is
            // navigated to.
            _kit.Parts.Regions.Regions["PopupRegion"].Context = Workstation;
            _kit.Parts.Navigate("PopupRegion", "TransferTrolleyLoadView?id=" + trolleyId);

            Assert.Equal(trolleyId, ScreenKit.Sent<GetDespatchTrolleyLoadRequest>().Single().EntityId);
            // The title is "Transfer Trolley - " followed by DespatchTrolleyName from the answer.
            Assert.Equal("Transfer Trolley - Trolley 4", load.Title);
            Assert.Empty(load.Packs);
            Assert.Empty(_kit.Notices);
        }

        [Fact]
        public void ATrolleyReturnedToSSDGoesOnPastACancelledWarningSavesTheScannedLotAndLocksTheTrolley()
        {
            // A workstation of its own, with a WorkstationId, at the same transfer point as
            // Workstation.
            var workstation = new TransferWorkstationDTO { WorkstationId = Guid.NewGuid(), TransferPointId = Workstation.TransferPointId };
            var trolley = new TrolleyHeaderDTO { Id = Guid.NewGuid(), UniqueCode = "TR4", Status = TrackedEntityStatusEnum.Available };
            var warned = new ScanPackResultDTO { Status = ScanStatusEnum.Warning, Pack = new PackHeaderDTO { Id = Guid.NewGuid(), UniqueCode = "PK1", IsTrackable = true } };
            // ScannedLotNumber 7 differs from the pack's Lot of 1, so the save below shows which
            // value is kept.
            var gauze = new ScanPackResultDTO { Status = ScanStatusEnum.Success, ScannedLotNumber = 7, Pack = new PackHeaderDTO { Id = Guid.NewGuid(), UniqueCode = "GZ1", Lot = 1 } };
            StandInServer.SetAnswer<GetTransferReturnRequest>(new TransferReturnResponse { Entity = new TransferReturnDTO { TransferPendingPacks = new List<TransferReturnPackDTO>() } });
            StandInServer.SetAnswer<GetTrolleyScanRequest>(new TrolleyScanResponse { ScanTrolleyResult = new ScanTrolleyResultDTO { Status = ScanStatusEnum.Success, Trolley = trolley } });
            StandInServer.SetAnswer<GetDespatchTrolleyPackRequest>(new DespatchTrolleyPackResponse
            {
                IsSuccess = true,
                Entity = new DespatchTrolleyPackDTO { Id = trolley.Id, Packs = new List<PackTrackingDespatchIssueDTO> { new PackTrackingDespatchIssueDTO(), new PackTrackingDespatchIssueDTO() } }
            });
            // The warned pack comes first, so its warning holds up the gauze pack behind it.
            StandInServer.SetAnswer<GetTrolleyForTransferReturnRequest>(new ScannedTrolleyResponse { ScanPackResults = new List<ScanPackResultDTO> { warned, gauze } });
            StandInServer.SetAnswer<GetWarningsRequest>(new GetWarningResponse { Entity = new WarningDTO() });
            StandInServer.SetAnswer<LockTrolleyForIssueRequest>(new LockUnlockResponse { IsSuccess = true });
            // Registers the warning view so that its opening is recorded.
            var warning = _kit.Parts.AddView("WarningView");
            var screen = Screen<TransferReturnPackViewModel>("_packsToReceive");
            // The constructor is skipped, so this interaction request is set through its public
            // setter instead.
            typeof(TransferReturnPackViewModel).GetProperty("ScannedCodeValidated").SetValue(screen, new InteractionRequest<Notification>());
            _kit.Parts.AddView("TransferReturnPackView", screen);

            _kit.Parts.Regions.Regions["PopupRegion"].Context = workstation;
            // Navigating opens the screen in DefaultQuickIssue mode for trolley TR4.
            _kit.Parts.Navigate("PopupRegion", "TransferReturnPackView?SelectionType=DefaultQuickIssue&TrolleyCode=TR4");
            // Exactly one warning opens, and nothing is saved while it waits for an answer.
            Assert.Single(warning.NavigatedTo);
            Assert.Empty(ScreenKit.Sent<SaveTransferReturnPackRequest>());

            // The operator cancels the warning on the first pack.
            _kit.Parts.Events.GetEvent<CompositePresentationEvent<WarningDTO>>().Publish(null);

            // Single: only the gauze pack is saved, so the cancelled pack is skipped and
            // processing goes on.
            var saved = ScreenKit.Sent<SaveTransferReturnPackRequest>().Single().Entity;
            Assert.Equal(gauze.Pack.Id, saved.PackId);
            // The scanned lot (7) is saved, not the pack's own Lot (1).
            Assert.Equal(7, saved.LotNumber);
            // After saving, the screen locks the trolley by the id from the trolley scan.
            Assert.Equal(trolley.Id, ScreenKit.Sent<LockTrolleyForIssueRequest>().Single().TrolleyId);
        }
    }
}
