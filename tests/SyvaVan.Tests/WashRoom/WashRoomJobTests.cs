/*
 * Each test answers StandInServer, takes view models from ClientParts, drives their commands or
 * navigation, and then checks the requests StandInServer received along with the operator-scan
 * requests, notices and confirmations that the constructor gathers from the event aggregator into
 * three lists. The constructor resets StandInServer, switches on five wash-area settings and
 * declares the main and popup regions plus five wash-room display regions. Dispose resets
 * StandInServer again. OpenWashers and OpenCarts have to run before their boards are shown in a
 * region, for the reason given on OpenWashers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Modules.CrossModule.ViewModels;
using SyvaVan.Client.Modules.WashRoom.Events;
using SyvaVan.Client.Modules.WashRoom.Interactivity;
using SyvaVan.Client.Modules.WashRoom.Services;
using SyvaVan.Client.Modules.Washer.Events;
using SyvaVan.Client.Modules.Washer.ViewModels;
using SyvaVan.Client.Modules.WashRoom.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.IAP;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Requests.Washer;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.IAP;
using SyvaVan.Common.Responses.Washer;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Washer;
using SyvaVan.Tests.Infrastructure;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.WashRoom
{
    /// <summary>
    /// The wash room jobs through their view models, composed by MEF from the real parts, the real
    /// dispatcher and the server stand-in. Nobody is signed in: each job that needs an operator
    /// stops at the operator scan it asks for, and the module's licence is refused. The arrival,
    /// returns, manual wash, set-checking, washer load and washer cart load screens build WPF
    /// colour converters, brushes or images as they are made, so under Mono their jobs are
    /// followed up to the step that opens them.
    /// </summary>
    public sealed class WashRoomJobTests : IDisposable
    {
        /// <summary>
        /// The view models and services composed for these tests; other views are added by name
        /// through AddView with no view model, and tests only watch navigation into them.
        /// </summary>
        private static readonly Type[] Parts =
        {
            typeof(MenuItemViewModel), typeof(WashAreaViewModel), typeof(CommonViewModel), typeof(WashersViewModel),
            typeof(WasherLoadUnloadService), typeof(WasherCartsViewModel), typeof(WasherCartLoadUnloadService),
            typeof(WasherOutOfServiceViewModel), typeof(SelectWasherViewModel), typeof(WasherExtraProcessViewModel),
            typeof(CreateWorkOrderViewModel), typeof(LookupsDataService), typeof(ArrivalConfirmPacksViewModel), typeof(ReturnConfirmPacksViewModel),
            typeof(SyvaVan.Client.Modules.ViewManagement.ViewModels.WasherNoteManagementViewModel)
        };

        private readonly ClientParts _parts;
        /// <summary>
        /// Each OperatorScanRequiredEvent payload in publish order; several tests compare its
        /// permission sequence with an expected array, so the order of commands matters.
        /// </summary>
        private readonly List<OperatorRequirements> _scansAsked = new List<OperatorRequirements>();
        private readonly List<ShowNotificationEventArgs> _notices = new List<ShowNotificationEventArgs>();
        private readonly List<ShowConfirmationEventArgs> _questions = new List<ShowConfirmationEventArgs>();
        /// <summary>
        /// An active, available washer named W1 that several tests share; xUnit builds a new
        /// instance for each test, so its Guid is new every time.
        /// </summary>
        private readonly WasherHeaderDTO _washer = new WasherHeaderDTO { Id = Guid.NewGuid(), Name = "W1", IsActive = true, Status = TrackedEntityStatusEnum.Available };

        public WashRoomJobTests()
        {
            StandInServer.Reset();
            // Returns, ward returns and set checking are left off here, and
            // ReturnsAndSetCheckingStayShutWhereTheSiteDoesNotAllowThem depends on that.
            SiteSettings.Answer(SettingEnum.WashAreaArrivalsAllowed, SettingEnum.WashAreaCartAreaVisible, SettingEnum.WashAreaManualWashAllowed, SettingEnum.WashAreaWorkOrderAllowed, SettingEnum.ScopeCheckEnabled);
            // The main and popup regions plus the five wash-room display regions the area fills
            // when it is shown.
            _parts = new ClientParts(Parts, "MainRegion", "PopupRegion", "WashRoomTopDisplayRegion", "WashRoomCentreDisplayRegion", "WashRoomScanDisplayRegion",
                                     "WashAreaPriorityDisplayRegion", "WashAreaPrioritySummaryDisplayRegion");
            _parts.Events.GetEvent<OperatorScanRequiredEvent>().Subscribe(r => _scansAsked.Add(r));
            _parts.Events.GetEvent<ShowNotifcationEvent>().Subscribe(n => _notices.Add(n));
            _parts.Events.GetEvent<ShowConfirmationEvent>().Subscribe(q => _questions.Add(q));
        }

        public void Dispose()
        {
            StandInServer.Reset();
        }

        /// <summary>
        /// Every request of type T that StandInServer has received so far, in order; ToList takes a
        /// copy, so a count taken earlier does not change.
        /// </summary>
        private static IList<T> Sent<T>()
        {
            return StandInServer.ReceivedRequests.OfType<T>().ToList();
        }

        /// <summary>
        /// A board reads its refresh rate in OnNavigatedToView, but a region activates it (starting
        /// its refresh timer) before that, and TimerInstance refuses the zero interval of a rate
        /// not yet read; so each board here reads its rate and loads once before a region shows it.
        /// </summary>
        private WashersViewModel OpenWashers(params WasherHeaderDTO[] washers)
        {
            // The answer is set before the board is resolved, so its first load returns these
            // washers.
            StandInServer.SetAnswer<GetAllWasherRequest>(new WasherListResponse { Entities = washers.ToList() });
            var board = (WashersViewModel)_parts.Get<IWashersViewModel>();
            _parts.AddView("WashersView", board);
            // Called directly with null arguments, because no region has navigated to the board
            // yet.
            board.OnNavigatedToView(null, null);
            return board;
        }

        /// <summary>
        /// Follows the same pattern as OpenWashers for the cart board: answer, resolve, add the
        /// view, then read the rate and load once.
        /// </summary>
        private WasherCartsViewModel OpenCarts(params WasherCartHeaderDTO[] carts)
        {
            StandInServer.SetAnswer<GetAllWasherCartRequest>(new WasherCartListResponse { Entities = carts.ToList() });
            var board = (WasherCartsViewModel)_parts.Get<IWasherCartsViewModel>();
            _parts.AddView("WasherCartsView", board);
            board.OnNavigatedToView(null, null);
            return board;
        }

        /// <summary>
        /// Answers the extra process actions and the machine notes with empty lists; the extra
        /// process tests call this before they navigate.
        /// </summary>
        private static void AnswerLookups()
        {
            StandInServer.SetAnswer<GetWasherExtraProcessActionListRequest>(new LookupListResponse { Entities = new List<LookupHeaderDTO>() });
            StandInServer.SetAnswer<GetAllMachineNotesByTypeRequest>(new MachineNoteListResponse { Entities = new List<ForeignKeyItem>() });
        }

        [Fact]
        public void WithoutALicenceTheMenuEntryDoesNotOpenTheWashArea()
        {
            // Added with no view model, so only navigation into the area is recorded.
            var area = _parts.AddView("WashAreaView");
            var menu = (MenuItemViewModel)_parts.Get<IMenuItemViewModel>();

            // Nobody is signed in, so the command only raises one notice and the area is never
            // navigated to.
            menu.ShowWashRoomAreaCommand.Execute(null);

            Assert.Empty(area.NavigatedTo);
            Assert.Equal("Module Not Licensed", _notices.Single().Title);
        }

        [Fact]
        public void TheWashAreaFillsItsRegionsAndAsksForResetMachinesAndTunnelWashers()
        {
            // The boards are opened before the area so that their rates are read before the area's
            // regions show them.
            var washers = OpenWashers(_washer);
            var carts = OpenCarts();
            var scan = _parts.AddView("WashAreaScanView");
            var priorities = _parts.AddView("ModulePackPriorityView");
            // Tunnel washers are answered as present; the test expects exactly one such request.
            StandInServer.SetAnswer<AreTunnelWashersInSiteRequest>(new BooleanResponse { Response = true });
            var area = (WashAreaViewModel)_parts.AddView("WashAreaView", _parts.Get<IWashAreaViewModel>());

            // This single navigation fills the top, centre, scan and priority regions.
            _parts.Navigate("MainRegion", "WashAreaView");

            Assert.Contains(washers, _parts.ViewsIn("WashRoomTopDisplayRegion"));
            Assert.Contains(carts, _parts.ViewsIn("WashRoomCentreDisplayRegion"));
            Assert.Single(scan.NavigatedTo);
            Assert.Single(priorities.NavigatedTo);
            // Assert.Same shows the board keeps the very DTO from the GetAllWasherRequest answer.
            Assert.Same(_washer, washers.Washers.Single());
            // The cycle-reset lookup is asked for the Washer function type only, once.
            Assert.Equal(TrackedEntityTypeEnum.Washer, Sent<GetCycleResetMachineRequest>().Single().FunctionType);
            Assert.Single(Sent<AreTunnelWashersInSiteRequest>());
            Assert.True(area.ActiveChambersCommand.CanExecute(null));
        }

        /// <summary>
        /// Every job the area opens (arrival, returns, manual wash, set checking, work order, scope
        /// check, washer extra process, out of service) first asks for an operator holding its
        /// permission; nothing opens without one.
        /// </summary>
        [Fact]
        public void TheAreaOpensEachJobOnlyBehindAnOperatorScanWithItsPermission()
        {
            // Resolved without a view or navigation; the commands work on the view model alone.
            var area = (WashAreaViewModel)_parts.Get<IWashAreaViewModel>();

            // ReturnsCommand is not in this list because returns are switched off;
            // ScopeCheckCommand asks for the same permission as ManualWashCommand.
            area.ArrivalsCommand.Execute(null);
            area.ManualWashCommand.Execute(null);
            area.CreateWorkOrderCommand.Execute(null);
            area.ScopeCheckCommand.Execute(null);
            area.ExtraProcessCommand.Execute(null);
            area.OutOfServiceCommand.Execute(null);
            area.ReturnToServiceCommand.Execute(null);

            // The expected order follows the order of Execute calls, one entry per command; Single
            // also requires that each scan request names exactly one permission.
            Assert.Equal(new[]
            {
                PermissionEnum.WasherOperator, PermissionEnum.ManualWasherFunctionAdmin, PermissionEnum.CreateWorkOrder,
                PermissionEnum.ManualWasherFunctionAdmin, PermissionEnum.WasherExtraProcessFunctionAdmin,
                PermissionEnum.WasherOutOfServiceProcessAdmin, PermissionEnum.WasherReturnToServiceProcessAdmin
            }, _scansAsked.Select(s => s.PermissionsRequired.Single()).ToArray());
            // Asking for a scan opens nothing in the popup region.
            Assert.Empty(_parts.ViewsIn("PopupRegion"));
        }

        [Fact]
        public void ReturnsAndSetCheckingStayShutWhereTheSiteDoesNotAllowThem()
        {
            var area = (WashAreaViewModel)_parts.Get<IWashAreaViewModel>();

            // With the setting off, CanExecute is false, and Execute then throws
            // InvalidOperationException instead of asking for a scan.
            Assert.False(area.ReturnsCommand.CanExecute(null));
            Assert.False(area.SetCheckingCommand.CanExecute(null));
            Assert.Throws<InvalidOperationException>(() => area.ReturnsCommand.Execute(null));
            Assert.Empty(_scansAsked);
        }

        /// <summary>
        /// A tunnel washer scanned in the scan box while loading or running: the load/unload
        /// service asks its question through ShowLoadUnloadEvent, and the washers board shown in
        /// the area answers it with its dialog, scan after scan. (The scan box builds WPF
        /// converters, and the service asks only in an area mode a workstation login gives, so the
        /// question is put as the service puts it.)
        /// </summary>
        [Fact]
        public void TheWashersBoardAsksTheTunnelWashersLoadOrUnloadQuestionForEachScan()
        {
            // The same setup as the area test, so the washers board is live inside a shown area
            // when the event is published.
            var washers = OpenWashers(_washer);
            OpenCarts();
            _parts.AddView("WashAreaScanView");
            _parts.AddView("ModulePackPriorityView");
            _parts.AddView("WashAreaView", _parts.Get<IWashAreaViewModel>());
            _parts.Navigate("MainRegion", "WashAreaView");
            var shown = new List<string>();
            ((InteractionRequest<Confirmation>)washers.LoadUnloadConfirmInteractionRequest).Raised += (s, e) =>
            {
                // The handler plays the dialog's part: it records the title, answers 2 and calls
                // back, which hands 2 to the publisher's callback.
                shown.Add(e.Context.Title);
                ((LoadUnloadConfirmation)e.Context).ReturnValue = 2;
                e.Callback();
            };
            var answers = new List<int>();

            // Publishing twice shows the question is asked again once the first one has been
            // answered.
            for (var scan = 0; scan < 2; scan++)
            {
                _parts.Events.GetEvent<ShowLoadUnloadEvent>().Publish(new ShowLoadUnloadEventArgs { Title = "Loading Washer?", CallbackWithConfirmation = answers.Add });
            }

            Assert.Equal(new[] { "Loading Washer?", "Loading Washer?" }, shown);
            // Each publish gets its own answer, so the dialog's callback is rebuilt for every
            // question.
            Assert.Equal(new[] { 2, 2 }, answers);
        }

        [Fact]
        public void AWasherChosenOnTheBoardIsFetchedAndRefusedWhenTheAreaDoesNotLoad()
        {
            var board = OpenWashers(_washer);
            // The board fetches the chosen washer's header by id before deciding.
            StandInServer.SetAnswer<GetWasherHeaderRequest>(new WasherHeaderResponse { Entity = _washer });

            // The command takes the washer's Guid as its parameter, not the DTO.
            board.LoadUnloadWasherCommand.Execute(_washer.Id);

            Assert.Equal(_washer.Id, Sent<GetWasherHeaderRequest>().Single().EntityId);
            Assert.Equal("The Load Washer function is not enabled for this area", _notices.Single().Content);
            // The refusal arrives as a notice, and no operator scan is asked for.
            Assert.Empty(_scansAsked);
        }

        [Fact]
        public void ABusyOrOutOfServiceWasherCannotBeChosenAndTheServiceRefusesAnInactiveOne()
        {
            // One washer has an active session and the other is out of service; both are still
            // marked active.
            var busy = new WasherHeaderDTO { Id = Guid.NewGuid(), IsActive = true, NoOfActiveSessions = 1 };
            var outOfService = new WasherHeaderDTO { Id = Guid.NewGuid(), IsActive = true, OutOfService = true };
            var board = OpenWashers(busy, outOfService);

            Assert.False(board.LoadUnloadWasherCommand.CanExecute(busy.Id));
            Assert.False(board.LoadUnloadWasherCommand.CanExecute(outOfService.Id));

            // Calls the service directly with a header whose IsActive is left at false, the
            // default for a bool.
            _parts.Get<IWasherLoadUnloadService>().LoadUnloadWasher(new WasherHeaderDTO { Name = "W9" }, false);
            Assert.Equal("Washer is not Active", _notices.Single().Content);
        }

        [Fact]
        public void ACartChosenOnTheCartBoardOpensItsLoadScreenBehindAnOperatorScan()
        {
            // An available cart with no sessions, the one case where the board goes on to the
            // operator scan.
            var cart = new WasherCartHeaderDTO { Id = Guid.NewGuid(), Name = "C1", Status = TrackedEntityStatusEnum.WasherCartAvailable };
            var board = OpenCarts(cart);
            Assert.Same(cart, board.WasherCarts.Single());

            board.LoadUnloadWasherCartCommand.Execute(cart.Id);

            Assert.Equal(new[] { PermissionEnum.WashAreaWasherCartLoad }, _scansAsked.Single().PermissionsRequired);
        }

        [Fact]
        public void ABusyCartCannotBeChosenAndACartInAnotherStatusIsRefused()
        {
            // The busy cart is available but has one session; the washing cart has none but the
            // wrong status, and its StatusDescr fills the refusal text.
            var busy = new WasherCartHeaderDTO { Id = Guid.NewGuid(), NoOfActiveSessions = 1, Status = TrackedEntityStatusEnum.WasherCartAvailable };
            var washing = new WasherCartHeaderDTO { Id = Guid.NewGuid(), Status = TrackedEntityStatusEnum.WasherCartWashing, StatusDescr = "Washing" };
            var board = OpenCarts(busy, washing);

            Assert.False(board.LoadUnloadWasherCartCommand.CanExecute(busy.Id));
            // Execute is called even though only busy was checked with CanExecute; the washing
            // cart gets through to the status check.
            board.LoadUnloadWasherCartCommand.Execute(washing.Id);

            Assert.Equal("Unable to proceed as washer cart is at status Washing", _notices.Single().Content);
            // A status refusal raises a notice and asks for no scan.
            Assert.Empty(_scansAsked);
        }

        [Fact]
        public void AChangedCartLoadReloadsTheCartBoard()
        {
            OpenCarts();
            // The board is navigated into the centre region before the count is taken.
            _parts.Navigate("WashRoomCentreDisplayRegion", "WasherCartsView");
            // Both opening and navigation may have loaded already, so the test counts from here.
            var before = Sent<GetAllWasherCartRequest>().Count;

            // The payload is null; the board reloads whatever the event carries.
            _parts.Events.GetEvent<WasherCartLoadUpdatedEvent>().Publish(null);

            // Exactly one more load, so one event gives one reload.
            Assert.Equal(before + 1, Sent<GetAllWasherCartRequest>().Count);
        }

        [Fact]
        public void TakingAWasherOutOfServiceNeedsAReasonThenSendsItAndTellsTheBoards()
        {
            // The empty-washer list contains _washer, so the WasherId set below is one of the
            // listed washers.
            StandInServer.SetAnswer<GetAllEmptyWasherRequest>(new WasherListResponse { Entities = new List<WasherHeaderDTO> { _washer } });
            var updated = 0;
            _parts.Events.GetEvent<WasherLoadUpdatedEvent>().Subscribe(d => updated++);
            var screen = (WasherOutOfServiceViewModel)_parts.AddView("WasherOutOfServiceView", _parts.Get<IWasherOutOfServiceViewModel>());
            // The Process query parameter picks between taking out and returning, and it travels
            // as RequestProcess on the list request.
            _parts.Navigate("PopupRegion", "WasherOutOfServiceView?Process=OutOfService");
            screen.WasherId = _washer.Id;

            Assert.Equal("OutOfService", Sent<GetAllEmptyWasherRequest>().Single().RequestProcess);
            // OK stays disabled until a reason is entered.
            Assert.False(screen.OKCommand.CanExecute(null));
            screen.Reason = "Door seal";
            screen.OKCommand.Execute(null);

            var sent = Sent<OutOfServiceRequest>().Single();
            Assert.Equal(_washer.Id, sent.EntityId);
            Assert.Equal("Door seal", sent.DeactivationReason);
            // One WasherLoadUpdatedEvent tells the boards, and the popup is closed after sending.
            Assert.Equal(1, updated);
            Assert.Empty(_parts.Regions.Regions["PopupRegion"].ActiveViews);
        }

        [Fact]
        public void ReturningAWasherToServiceNeedsNoNote()
        {
            StandInServer.SetAnswer<GetAllEmptyWasherRequest>(new WasherListResponse { Entities = new List<WasherHeaderDTO> { _washer } });
            var screen = (WasherOutOfServiceViewModel)_parts.AddView("WasherOutOfServiceView", _parts.Get<IWasherOutOfServiceViewModel>());
            _parts.Navigate("PopupRegion", "WasherOutOfServiceView?Process=ReturnToService");
            screen.WasherId = _washer.Id;

            // No Reason is set, yet OK sends the request.
            screen.OKCommand.Execute(null);

            Assert.Equal(_washer.Id, Sent<PutInServiceRequest>().Single().EntityId);
        }

        [Fact]
        public void TheExtraProcessListsTheEmptyWashersThenOpensTheChosenOne()
        {
            // The second washer's status gives it a " (Processing)" suffix in the list.
            var processing = new WasherHeaderDTO { Id = Guid.NewGuid(), Name = "W2", Status = TrackedEntityStatusEnum.WasherExtraProcessProcessing };
            StandInServer.SetAnswer<GetAllEmptyWasherRequest>(new WasherListResponse { Entities = new List<WasherHeaderDTO> { _washer, processing } });
            var extraProcess = _parts.AddView("WasherExtraProcessView");
            var select = (SelectWasherViewModel)_parts.AddView("SelectWasherView", _parts.Get<ISelectWasherViewModel>());
            _parts.Navigate("PopupRegion", "SelectWasherView?Process=ExtraProcess");

            Assert.Equal("ExtraProcess", Sent<GetAllEmptyWasherRequest>().Single().RequestProcess);
            // Last holds because the list keeps the order of the answer.
            Assert.Equal("W2 (Processing)", select.WasherList.Last().Name);

            select.WasherId = _washer.Id;
            select.OKCommand.Execute(null);

            // The chosen washer's Guid is passed to the extra process view as its id navigation
            // parameter.
            Assert.Equal(_washer.Id.ToString(), extraProcess.NavigatedTo.Single().Parameters["id"]);
        }

        [Fact]
        public void TheWasherExtraProcessLocksAndLoadsTheWasherAndCannotBeSavedWithoutAnOperator()
        {
            AnswerLookups();
            // The lock succeeds, so loading goes on; the lock is asked for before the washer is
            // fetched.
            StandInServer.SetAnswer<LockWasherRequest>(new LockUnlockResponse { IsSuccess = true });
            StandInServer.SetAnswer<GetWasherExtraProcessRequest>(new WasherExtraProcessResponse
            {
                Entity = new WasherExtraProcessDTO { Id = _washer.Id, WasherName = "W1", IsStart = false, CycleNo = 7, ExtraProcessActionId = Guid.NewGuid() }
            });
            var screen = (WasherExtraProcessViewModel)_parts.AddView("WasherExtraProcessView", _parts.Get<IWasherExtraProcessViewModel>());

            // The id parameter from the washer selection drives both the lock and the fetch.
            _parts.Navigate("PopupRegion", "WasherExtraProcessView?id=" + _washer.Id);

            Assert.Equal(_washer.Id, Sent<LockWasherRequest>().Single().WasherId);
            Assert.Equal(_washer.Id, Sent<GetWasherExtraProcessRequest>().Single().EntityId);
            Assert.Equal("W1", screen.WasherName);
            // IsStart false sets the end-process title.
            Assert.Equal("Extra Process - End Process", screen.Title);
            screen.CycleIncreaseCommand.Execute(null);
            // One increase takes the fetched cycle 7 to 8.
            Assert.Equal(8, screen.CycleNo);
            Assert.False(screen.CancelExtraProcessCommand.CanExecute(null));
            // With no operator signed in, saving is refused and no save request is sent.
            Assert.False(screen.CanSave());
            Assert.Empty(Sent<SaveWasherExtraProcessRequest>());
        }

        [Fact]
        public void AWasherWhoseLastExtraProcessFailedOffersToRerunIt()
        {
            AnswerLookups();
            var failedProcess = Guid.NewGuid();
            StandInServer.SetAnswer<LockWasherRequest>(new LockUnlockResponse { IsSuccess = true });
            StandInServer.SetAnswer<GetWasherExtraProcessRequest>(new WasherExtraProcessResponse
            {
                Entity = new WasherExtraProcessDTO { IsStart = true, IsLastProcessFailed = true, LastFailedExtraProcessId = failedProcess, LastFailedProcessType = "Descale" }
            });
            var screen = (WasherExtraProcessViewModel)_parts.AddView("WasherExtraProcessView", _parts.Get<IWasherExtraProcessViewModel>());
            _parts.Navigate("PopupRegion", "WasherExtraProcessView?id=" + _washer.Id);

            var question = _questions.Single();
            Assert.Equal("Last Extra Process Failed", question.Title);
            // Answering yes to the question copies the failed process id into
            // ExtraProcessActionId.
            question.CallbackWithConfirmation(true);

            Assert.Equal(failedProcess, screen.ExtraProcessActionId);
        }

        [Fact]
        public void ALockRefusedByTheServerClosesTheWasherExtraProcessAndUnlocks()
        {
            AnswerLookups();
            // A refused lock's FailureReason is shown as the notice.
            StandInServer.SetAnswer<LockWasherRequest>(new LockUnlockResponse { IsSuccess = false, FailureReason = "In use" });
            StandInServer.SetAnswer<GetWasherExtraProcessRequest>(new WasherExtraProcessResponse { Entity = new WasherExtraProcessDTO { IsStart = true } });
            _parts.AddView("WasherExtraProcessView", _parts.Get<IWasherExtraProcessViewModel>());

            _parts.Navigate("PopupRegion", "WasherExtraProcessView?id=" + _washer.Id);

            Assert.Equal("In use", _notices.Single().Content);
            // The screen still sends an unlock for the same washer after the refusal.
            Assert.Equal(_washer.Id, Sent<UnlockWasherRequest>().Single().WasherId);
        }

        [Fact]
        public void WasherNotesManagedFromTheExtraProcessAreReloadedOnReturnWithoutReloadingTheWasher()
        {
            // The shell's popup region shows its popups together: the extra process stays open.
            _parts.Regions.Regions.Remove("PopupRegion");
            // The region is swapped before any view is added to it, so both views below are
            // registered in the all-active one.
            _parts.Regions.Regions.Add(new Microsoft.Practices.Prism.Regions.AllActiveRegion { Name = "PopupRegion" });
            AnswerLookups();
            StandInServer.SetAnswer<LockWasherRequest>(new LockUnlockResponse { IsSuccess = true });
            StandInServer.SetAnswer<GetWasherExtraProcessRequest>(new WasherExtraProcessResponse { Entity = new WasherExtraProcessDTO { IsStart = true } });
            var screen = (WasherExtraProcessViewModel)_parts.AddView("WasherExtraProcessView", _parts.Get<IWasherExtraProcessViewModel>());
            var notes = (SyvaVan.Client.Infrastructure.ViewModels.NavigationAwareViewModel)_parts.AddView("WasherNoteManagementView", _parts.Get<SyvaVan.Client.Modules.ViewManagement.ViewModels.IWasherNoteManagementViewModel>());
            _parts.Navigate("PopupRegion", "WasherExtraProcessView?id=" + _washer.Id);
            // Counted after the first load, so only the reload on return is measured.
            var loaded = Sent<GetAllMachineNotesByTypeRequest>().Count;

            // Opening notes and going back must reload the notes alone: no second fetch of the
            // washer and no unlock, because the extra process stays open.
            screen.ManageNotesCommand.Execute(null);
            notes.GoBackCommand.Execute(null);

            Assert.Equal(loaded + 1, Sent<GetAllMachineNotesByTypeRequest>().Count);
            Assert.Single(Sent<GetWasherExtraProcessRequest>());
            Assert.Empty(Sent<UnlockWasherRequest>());
        }

        [Fact]
        public void AWorkOrderOffersTheTransferPointsSendsTheScannedPackAndAnIncompleteOrderIsNotSaved()
        {
            StandInServer.SetAnswer<GetPackForWorkOrderRequest>(new IAPScanPackFullResponse { ScanPackResult = new ScanPackResultDTO { Status = ScanStatusEnum.Success } });
            var ward = new ForeignKeyItem { Id = Guid.NewGuid(), Description = "Ward B" };
            var theatres = new ForeignKeyItem { Id = Guid.NewGuid(), Description = "Theatres" };
            // Answered as Ward B then Theatres; the screen lists them sorted by description.
            StandInServer.SetAnswer<GetAllTransferPointRequest>(new TransferPointListResponse { Entities = new List<ForeignKeyItem> { ward, theatres } });
            var screen = (CreateWorkOrderViewModel)_parts.AddView("CreateWorkOrderView", _parts.Get<ICreateWorkOrderViewModel>());
            _parts.Navigate("PopupRegion", "CreateWorkOrderView");
            Assert.Equal(new[] { theatres, ward }, screen.TransferPoints);

            // With no pack code, saving sends no scan request.
            screen.ValidateAndSaveCommand.Execute(null);
            Assert.Empty(Sent<GetPackForWorkOrderRequest>());

            screen.PackScannableCode = "P100";
            // The scan succeeds, but with no transfer point chosen the order is invalid, no save
            // is sent, and TransferPointId carries an error.
            screen.ValidateAndSaveCommand.Execute(null);

            Assert.Equal("P100", Sent<GetPackForWorkOrderRequest>().Single().ScanRequest.ScannedCode);
            Assert.Empty(Sent<SaveWorkOrderRequest>());
            Assert.False(screen.IsValid);
            Assert.NotNull(((IDataErrorInfo)screen)["TransferPointId"]);
        }

        [Fact]
        public void AFailedWorkOrderScanIsReportedAndClearedForTheNextScan()
        {
            StandInServer.SetAnswer<GetPackForWorkOrderRequest>(new IAPScanPackFullResponse { ScanPackResult = new ScanPackResultDTO { Status = ScanStatusEnum.Failed, Information = "Pack is archived" } });
            StandInServer.SetAnswer<GetAllTransferPointRequest>(new TransferPointListResponse { Entities = new List<ForeignKeyItem>() });
            var screen = (CreateWorkOrderViewModel)_parts.AddView("CreateWorkOrderView", _parts.Get<ICreateWorkOrderViewModel>());
            _parts.Navigate("PopupRegion", "CreateWorkOrderView");
            screen.PackScannableCode = "P100";

            // A failed scan raises one notice carrying the server's Information text.
            screen.ValidateAndSaveCommand.Execute(null);
            // The clearing happens in the notice's callback, so the test invokes it the way a
            // closed dialog would.
            _notices.Single().Callback();

            Assert.Equal("Pack is archived", _notices.Single().Content);
            // The code is emptied and its validation error removed, leaving the screen ready for
            // the next scan.
            Assert.Equal(string.Empty, screen.PackScannableCode);
            Assert.Null(((IDataErrorInfo)screen)["PackScannableCode"]);
        }

        /// <summary>
        /// The area's other shortcuts: locate and today's report open without an operator; returns,
        /// ward returns, cycle and trolley admin, the active boards, inspection and the pack
        /// searches each ask first for an operator holding its permission.
        /// </summary>
        [Fact]
        public void TheAreaShortcutsLocateAndReportWithoutAScanAndAskForOperatorsForTheRest()
        {
            // Returns, ward returns and machines-today are answered before the area is resolved.
            SiteSettings.Answer(SettingEnum.WashAreaReturnsAllowed, SettingEnum.WashAreaWardReturnsAllowed, SettingEnum.WashAreaMachinesTodayAllowed);
            var quickFind = _parts.AddView("QuickFindView");
            var report = _parts.AddView("DailyMachineReportView");
            var area = (WashAreaViewModel)_parts.Get<IWashAreaViewModel>();

            // Fifteen commands: locate and today's report open without a scan, and each of the
            // other thirteen asks for one.
            foreach (var command in new[]
            {
                area.LocateCommand, area.TodayReportCommand, area.ReturnsCommand, area.ReturnsWithLocationCommand, area.EditCycleNumbersCommand,
                area.ResetCycleCommand, area.CycleHistoryCommand, area.ResetTrolleyCommand, area.ActiveWashersCommand, area.ActiveWasherCartCommand,
                area.InspectionCommand, area.PackExtraProcessCommand, area.PackExternalDeconSendCommand, area.PackExternalDeconReturnCommand, area.BuildPackCommand
            })
            {
                // Every command runs with no operator, so only the two that need no scan open
                // anything.
                command.Execute(null);
            }

            Assert.Single(quickFind.NavigatedTo);
            // The daily report is opened with Washer as its MachineType parameter.
            Assert.Equal("Washer", report.NavigatedTo.Single().Parameters["MachineType"]);
            // One entry per scanning command in call order; external decon send, external decon
            // return and build pack all ask for SterileSendToExternalDeconRecord.
            Assert.Equal(new[]
            {
                PermissionEnum.WasherOperator, PermissionEnum.WardReturnOperator, PermissionEnum.FunctionAdmin, PermissionEnum.WasherCycleFunctionAdmin,
                PermissionEnum.WasherCycleHistoryViewer, PermissionEnum.TrolleyResetFunctionAdmin, PermissionEnum.WasherFunctionAdmin,
                PermissionEnum.WasherCartFunctionAdmin, PermissionEnum.WasherInspectionFunctionAdmin, PermissionEnum.PackExtraProcessFunctionAdmin,
                PermissionEnum.SterileSendToExternalDeconRecord, PermissionEnum.SterileSendToExternalDeconRecord, PermissionEnum.SterileSendToExternalDeconRecord
            }, _scansAsked.Select(s => s.PermissionsRequired.Single()).ToArray());
        }

        [Fact]
        public void TheAlternativePriorityGridSwapsTheStandardGridForThePacksInTheArea()
        {
            var packsInArea = _parts.AddView("ModulePacksInAreaView");
            var priorities = _parts.AddView("ModulePackPriorityView");
            var area = (WashAreaViewModel)_parts.Get<IWashAreaViewModel>();

            // Switching on and then off navigates once to each grid, and leaves the stored display
            // type at None.
            area.IsAlternativePriorityGrid = true;
            area.IsAlternativePriorityGrid = false;

            Assert.Single(packsInArea.NavigatedTo);
            Assert.Single(priorities.NavigatedTo);
            Assert.Equal(PriorityGridDisplayTypeEnum.None, _parts.Authorization.PriorityGridDisplayType);
        }

        /// <summary>
        /// Packs added by invoice or trolley at arrival or returns are shown for confirming: going
        /// back hands nothing back to the screen that asked, receiving hands back the result.
        /// </summary>
        [Fact]
        public void PacksAddedByInvoiceOrTrolleyAreConfirmedBackToArrivalOrReturns()
        {
            // The published payloads are collected here to check what each screen hands back.
            var arrivals = new List<WashAreaArrivalBulkPackAddResultDTO>();
            var returns = new List<ReturnPackResultListDTO>();
            _parts.Events.GetEvent<ArrivalConfirmPacksEvent>().Subscribe(a => arrivals.Add(a));
            _parts.Events.GetEvent<ReturnConfirmPacksEvent>().Subscribe(r => returns.Add(r));
            var arrival = (ArrivalConfirmPacksViewModel)_parts.AddView("ArrivalConfirmPacksView", _parts.Get<IArrivalConfirmPacksViewModel>());
            var returnScreen = (ReturnConfirmPacksViewModel)_parts.AddView("ReturnConfirmPacksView", _parts.Get<IReturnConfirmPacksViewModel>());
            var returned = new ReturnPackResultListDTO
            {
                Type = "Trolley", PacksWithQuantity = new List<ReturnPackResultDTO> { new ReturnPackResultDTO { Status = ScanStatusEnum.Success } },
                FailedPacks = new List<PackBasicInfoDTO> { new PackBasicInfoDTO() }
            };

            // The arrival context is an invoice result whose only pack failed its scan.
            _parts.Regions.Regions["PopupRegion"].Context = new WashAreaArrivalBulkPackAddResultDTO
            {
                Type = "Invoice", PacksWithScanStatus = new List<ScanPackWashAreaArrivalDTO> { new ScanPackWashAreaArrivalDTO { Status = ScanStatusEnum.Fail } }
            };
            _parts.Navigate("PopupRegion", "ArrivalConfirmPacksView");
            Assert.Equal("Confirm Delivery Of Items By Invoice", arrival.Title);
            // The receive-all button stays hidden for this invoice result.
            Assert.False(arrival.ShowReceiveAllButton);
            // Going back publishes the arrival event with a null payload.
            arrival.GoBackCommand.Execute(null);

            _parts.Regions.Regions["PopupRegion"].Context = returned;
            _parts.Navigate("PopupRegion", "ReturnConfirmPacksView");
            // One successful pack plus one failed pack gives two rows.
            Assert.Equal(2, returnScreen.Packs.Count);
            Assert.True(returnScreen.ShowReceiveAllButton);
            // Receiving publishes the same result object that was put into the region's context.
            returnScreen.ReceiveCommand.Execute();

            Assert.Null(arrivals.Single());
            Assert.Same(returned, returns.Single());
        }
    }
}
