/*
 * Drives the storage cabinet screens through their view models, composed from the listed parts
 * with real regions and events, while StandInServer answers each request type with whatever
 * response a test sets and records every request sent. xUnit builds a fresh instance for each
 * test, so the constructor resets that static server, registers site settings, builds the regions
 * and subscribes to the operator-scan and notification events before any step runs. Each test sets
 * the answers its screens will ask for, adds views, navigates or runs commands, then checks the
 * requests sent, the scans asked and notices shown, and what the regions hold. Dispose resets the
 * server again so no answer leaks into a later test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Modules.CrossModule.ViewModels;
using SyvaVan.Client.Modules.StorageCabinet.Events;
using SyvaVan.Client.Modules.StorageCabinet.Services;
using SyvaVan.Client.Modules.StorageCabinet.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.StorageCabinet;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.StorageCabinet;
using SyvaVan.Common.Responses.Washer;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.StorageCabinet;
using SyvaVan.Tests.Infrastructure;
using SyvaVan.Tests.WashRoom;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.StorageCabinet
{
    /// <summary>
    /// The storage cabinet jobs through their view models, composed by MEF from the real parts,
    /// the real dispatcher and the server stand-in. Nobody is signed in: every step that needs an
    /// operator stops at the operator scan it asks for, and the module's licence is refused.
    /// </summary>
    public sealed class StorageCabinetJobTests : IDisposable
    {
        /// <summary>
        /// The types handed to ClientParts for every test; each view model a test casts a Get
        /// result to is in this list.
        /// </summary>
        private static readonly Type[] Parts =
        {
            typeof(MenuItemViewModel), typeof(StorageCabinetAreaViewModel), typeof(StorageCabinetViewModel),
            typeof(StorageCabinetLoadUnloadService), typeof(SelectStorageCabinetViewModel),
            typeof(StorageCabinetExtraProcessViewModel), typeof(StorageCabinetOutOfServiceViewModel), typeof(CommonViewModel),
            typeof(LookupsDataService)
        };

        private readonly ClientParts _parts;
        /// <summary>
        /// Each OperatorRequirements published on OperatorScanRequiredEvent, in publish order;
        /// tests read PermissionsRequired to learn which permission a blocked step asked for.
        /// </summary>
        private readonly List<OperatorRequirements> _scansAsked = new List<OperatorRequirements>();
        /// <summary>
        /// Notices published during the test; tests use Single on it, so a second notice fails them
        /// as surely as none.
        /// </summary>
        private readonly List<ShowNotificationEventArgs> _notices = new List<ShowNotificationEventArgs>();
        /// <summary>
        /// Active, so the load service accepts it, unlike the inactive cabinet in the load service
        /// test; its Id is new for each test instance.
        /// </summary>
        private readonly StorageCabinetHeaderDTO _cabinet = new StorageCabinetHeaderDTO { Id = Guid.NewGuid(), Name = "SC1", IsActive = true };

        public StorageCabinetJobTests()
        {
            // The server is static and shared, so answers and recorded requests from earlier tests
            // are cleared first; this must come before SiteSettings.Answer or that answer would be
            // wiped.
            StandInServer.Reset();
            // Registers the site-settings answer the screens read, which the board test expects to
            // give a 3600 ms refresh rate.
            SiteSettings.Answer();
            // The region names the tests navigate in and the area fills.
            _parts = new ClientParts(Parts, "MainRegion", "PopupRegion", "StorageCabinetTopDisplayRegion", "StorageCabinetScanDisplayRegion", "StorageCabinetPriorityDisplayRegion");
            // Prism's default subscription runs on the publisher thread, so each scan is recorded
            // before the command that asked for it returns.
            _parts.Events.GetEvent<OperatorScanRequiredEvent>().Subscribe(r => _scansAsked.Add(r));
            _parts.Events.GetEvent<ShowNotifcationEvent>().Subscribe(n => _notices.Add(n));
        }

        public void Dispose()
        {
            // Clears the answers this test set so they do not reach the next one.
            StandInServer.Reset();
        }

        /// <summary>
        /// The board, with the cabinets the stand-in sends. Its refresh rate is read in
        /// OnNavigatedToView, but a region activates the board (which starts its refresh timer)
        /// before that, and TimerInstance refuses the zero interval of a rate not yet read; so the
        /// board reads its rate and loads once before it is shown in a region.
        /// </summary>
        private StorageCabinetViewModel OpenBoard(params StorageCabinetHeaderDTO[] cabinets)
        {
            // Set before the board is fetched and loaded, because the call below makes it request
            // the list.
            StandInServer.SetAnswer<GetAllStorageCabinetRequest>(new StorageCabinetListResponse { Entities = cabinets.ToList() });
            // AddView registers the view model under the view name and hands it back.
            var board = (StorageCabinetViewModel)_parts.AddView("StorageCabinetView", _parts.Get<IStorageCabinetViewModel>());
            // Called with no navigation context to make the board read its rate and load the list
            // once; this is the first GetAllStorageCabinetRequest the area test counts.
            board.OnNavigatedToView(null, null);
            return board;
        }

        private static void AnswerLookups()
        {
            // The extra process screen asks for its actions and machine notes while loading; empty
            // lists let it finish.
            StandInServer.SetAnswer<GetStorageCabinetExtraProcessActionListRequest>(new LookupListResponse { Entities = new List<LookupHeaderDTO>() });
            StandInServer.SetAnswer<GetAllMachineNotesByTypeRequest>(new MachineNoteListResponse { Entities = new List<ForeignKeyItem>() });
        }

        private static IList<T> Sent<T>()
        {
            // All requests of type T recorded since the last Reset, kept in the order received.
            return StandInServer.ReceivedRequests.OfType<T>().ToList();
        }

        [Fact]
        public void WithoutALicenceTheMenuEntryDoesNotOpenTheArea()
        {
            // Without a view model AddView gives back a view whose NavigatedTo records each
            // navigation to it, so an empty list shows the area was never opened.
            var area = _parts.AddView("StorageCabinetAreaView");
            var menu = (MenuItemViewModel)_parts.Get<IMenuItemViewModel>();

            menu.ShowStorageCabinetAreaCommand.Execute(null);

            Assert.Empty(area.NavigatedTo);
            // No licence is granted, so the menu command raises this notice instead of navigating.
            Assert.Equal("Module Not Licensed", _notices.Single().Title);
        }

        [Fact]
        public void TheAreaFillsItsRegionsAndTheBoardShowsTheCabinetsTheServerSends()
        {
            var board = OpenBoard(_cabinet);
            var scan = _parts.AddView("StorageCabineteAreaScanView");
            var priorities = _parts.AddView("ModulePackPriorityView");
            _parts.AddView("StorageCabinetAreaView", _parts.Get<IStorageCabinetAreaViewModel>());

            // Opening the area fills its top, scan and priority regions.
            _parts.Navigate("MainRegion", "StorageCabinetAreaView");

            // Two loads: one from OpenBoard and one when the area shows the board.
            Assert.Equal(2, Sent<GetAllStorageCabinetRequest>().Count);
            // Same, not Equal: the board holds the very DTO from the response.
            Assert.Same(_cabinet, board.StorageCabinets.Single());
            Assert.Contains(board, _parts.ViewsIn("StorageCabinetTopDisplayRegion"));
            Assert.Single(scan.NavigatedTo);
            Assert.Single(priorities.NavigatedTo);

            // The shown board refreshes every 3600 ms, the setting's value; hidden, it stops.
            _parts.Regions.Regions["StorageCabinetTopDisplayRegion"].Deactivate(board);
            // Reads the private field by name, so renaming _refreshTimer breaks this line.
            var timer = (TimerInstance)typeof(StorageCabinetViewModel).GetField("_refreshTimer", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(board);
            Assert.Equal(3600, timer.Interval);
            Assert.False(timer.IsRunning());
        }

        [Fact]
        public void OpeningACabinetFromTheBoardAsksForAnOperatorWithTheLoadPermission()
        {
            var board = OpenBoard(_cabinet);

            // Nobody is signed in, so instead of opening the cabinet the board asks for an
            // operator scan and no popup appears.
            board.LoadUnloadStorageCabinetCommand.Execute(_cabinet.Id);

            Assert.Equal(new[] { PermissionEnum.StorageCabinetLoadConfigurable }, _scansAsked.Single().PermissionsRequired);
            Assert.Empty(_parts.ViewsIn("PopupRegion"));
        }

        [Fact]
        public void ABusyOrOutOfServiceCabinetCannotBeOpenedFromTheBoard()
        {
            // One active session is enough to count as busy.
            var busy = new StorageCabinetHeaderDTO { Id = Guid.NewGuid(), NoOfActiveSessions = 1 };
            var outOfService = new StorageCabinetHeaderDTO { Id = Guid.NewGuid(), OutOfService = true };
            var board = OpenBoard(busy, outOfService);

            Assert.False(board.LoadUnloadStorageCabinetCommand.CanExecute(busy.Id));
            Assert.False(board.LoadUnloadStorageCabinetCommand.CanExecute(outOfService.Id));
            // An Id not among the loaded cabinets is refused as well.
            Assert.False(board.LoadUnloadStorageCabinetCommand.CanExecute(Guid.NewGuid()));
        }

        /// <summary>
        /// A scanned cabinet reaches the load screen through this service (the scan view model
        /// itself builds WPF colour converters, so it cannot be made under Mono).
        /// </summary>
        [Fact]
        public void TheLoadServiceOpensAnActiveCabinetBehindAnOperatorScanAndRefusesAnInactiveOne()
        {
            var service = _parts.Get<IStorageCabinetLoadUnloadService>();

            // The active cabinet leads to a scan request; the inactive one below gives a notice
            // instead, so each list ends with exactly one entry.
            service.LoadUnloadStorageCabinet(_cabinet);
            service.LoadUnloadStorageCabinet(new StorageCabinetHeaderDTO { Name = "SC3", IsActive = false });

            Assert.Equal(new[] { PermissionEnum.LoadUnloadStorageCabinet }, _scansAsked.Single().PermissionsRequired);
            Assert.Equal("Storage Cabinet is not Active", _notices.Single().Content);
        }

        [Fact]
        public void TheExtraProcessListsTheEmptyCabinetsThenOpensTheChosenOne()
        {
            // A Failed status is shown after the name, giving "SC4 (Failed)" in the list.
            var failed = new StorageCabinetHeaderDTO { Id = Guid.NewGuid(), Name = "SC4", Status = TrackedEntityStatusEnum.Failed };
            StandInServer.SetAnswer<GetAllEmptyStorageCabinetsRequest>(new StorageCabinetListResponse { Entities = new List<StorageCabinetHeaderDTO> { _cabinet, failed } });
            var extraProcess = _parts.AddView("StorageCabinetExtraProcessView");
            var select = (SelectStorageCabinetViewModel)_parts.AddView("SelectStorageCabinetView", _parts.Get<ISelectStorageCabinetViewModel>());
            // The Process query value is passed on as the request's RequestProcess.
            _parts.Navigate("PopupRegion", "SelectStorageCabinetView?Process=ExtraProcess");

            Assert.Equal("ExtraProcess", Sent<GetAllEmptyStorageCabinetsRequest>().Single().RequestProcess);
            Assert.Equal("SC4 (Failed)", select.CabinetList.Last().Name);
            // OK stays disabled until a cabinet is chosen.
            Assert.False(select.OKCommand.CanExecute(null));

            select.CabinetId = _cabinet.Id;
            select.OKCommand.Execute(null);

            // The chosen Guid reaches the extra process view as its "id" navigation parameter, in
            // string form.
            Assert.Equal(_cabinet.Id.ToString(), extraProcess.NavigatedTo.Single().Parameters["id"]);
        }

        [Fact]
        public void TheExtraProcessLocksTheCabinetLoadsItAndCannotBeSavedWithoutAnOperator()
        {
            AnswerLookups();
            // The lock must succeed for the screen to go on to load the extra process.
            StandInServer.SetAnswer<LockStorageCabinetRequest>(new LockUnlockResponse { IsSuccess = true });
            StandInServer.SetAnswer<GetStorageCabinetExtraProcessRequest>(new StorageCabinetExtraProcessResponse
            {
                Entity = new StorageCabinetExtraProcessDTO { Id = _cabinet.Id, CabinetName = "SC1", IsStart = true, ExtraProcessActionId = Guid.NewGuid() }
            });
            var screen = (StorageCabinetExtraProcessViewModel)_parts.AddView("StorageCabinetExtraProcessView", _parts.Get<IStorageCabinetExtraProcessViewModel>());

            _parts.Navigate("PopupRegion", "StorageCabinetExtraProcessView?id=" + _cabinet.Id);

            Assert.Equal(_cabinet.Id, Sent<LockStorageCabinetRequest>().Single().StorageCabinetId);
            Assert.Equal(_cabinet.Id, Sent<GetStorageCabinetExtraProcessRequest>().Single().EntityId);
            Assert.Equal("SC1", screen.CabinetName);
            // IsStart true in the loaded DTO gives the Start Process title.
            Assert.Equal("Extra Process - Start Process", screen.Title);
            Assert.False(screen.CancelExtraProcessCommand.CanExecute(null));
            // With no operator signed in the screen cannot save, so no save request goes out.
            Assert.False(screen.CanSave());
            Assert.Empty(Sent<SaveStorageCabinetExtraProcessRequest>());
        }

        [Fact]
        public void ALockRefusedByTheServerClosesTheExtraProcessAndTellsTheUser()
        {
            AnswerLookups();
            // A refused lock shows its FailureReason and sends one unlock request.
            StandInServer.SetAnswer<LockStorageCabinetRequest>(new LockUnlockResponse { IsSuccess = false, FailureReason = "In use by SC2" });
            StandInServer.SetAnswer<GetStorageCabinetExtraProcessRequest>(new StorageCabinetExtraProcessResponse { Entity = new StorageCabinetExtraProcessDTO { IsStart = true } });
            _parts.AddView("StorageCabinetExtraProcessView", _parts.Get<IStorageCabinetExtraProcessViewModel>());

            _parts.Navigate("PopupRegion", "StorageCabinetExtraProcessView?id=" + _cabinet.Id);

            Assert.Equal("In use by SC2", _notices.Single().Content);
            Assert.Single(Sent<UnlockStorageCabinetRequest>());
        }

        [Fact]
        public void TakingACabinetOutOfServiceNeedsAReasonThenSendsItAndTellsTheBoard()
        {
            StandInServer.SetAnswer<GetAllEmptyStorageCabinetsRequest>(new StorageCabinetListResponse { Entities = new List<StorageCabinetHeaderDTO> { _cabinet } });
            var updated = 0;
            // Counts publications of StorageCabinetLoadUpdatedEvent, which the board listens for.
            _parts.Events.GetEvent<StorageCabinetLoadUpdatedEvent>().Subscribe(d => updated++);
            var screen = (StorageCabinetOutOfServiceViewModel)_parts.AddView("StorageCabinetOutOfServiceView", _parts.Get<IStorageCabinetOutOfServiceViewModel>());
            _parts.Navigate("PopupRegion", "StorageCabinetOutOfServiceView?Process=OutOfService");
            screen.CabinetId = _cabinet.Id;

            // OK stays disabled until a reason is entered.
            Assert.False(screen.OKCommand.CanExecute(null));
            screen.Reason = "Door broken";
            screen.OKCommand.Execute(null);

            var sent = Sent<OutOfServiceRequest>().Single();
            Assert.Equal(_cabinet.Id, sent.EntityId);
            Assert.Equal("Door broken", sent.DeactivationReason);
            Assert.Equal(1, updated);
            // A successful out-of-service request closes the popup.
            Assert.Empty(_parts.Regions.Regions["PopupRegion"].ActiveViews);
        }

        [Fact]
        public void ReturningACabinetToServiceNeedsNoNote()
        {
            StandInServer.SetAnswer<GetAllEmptyStorageCabinetsRequest>(new StorageCabinetListResponse { Entities = new List<StorageCabinetHeaderDTO> { _cabinet } });
            var screen = (StorageCabinetOutOfServiceViewModel)_parts.AddView("StorageCabinetOutOfServiceView", _parts.Get<IStorageCabinetOutOfServiceViewModel>());
            _parts.Navigate("PopupRegion", "StorageCabinetOutOfServiceView?Process=ReturnToService");
            screen.CabinetId = _cabinet.Id;

            // Returning to service needs no reason, so OK runs with Reason left unset.
            screen.OKCommand.Execute(null);

            Assert.Equal(_cabinet.Id, Sent<PutInServiceRequest>().Single().EntityId);
        }

        [Fact]
        public void TheAreaShortcutsLocateWithoutAScanAndAskForOperatorsForTheRest()
        {
            // Gives any cabinet list load caused by these commands an empty list to receive.
            StandInServer.SetAnswer<GetAllStorageCabinetRequest>(new StorageCabinetListResponse { Entities = new List<StorageCabinetHeaderDTO>() });
            var quickFind = _parts.AddView("QuickFindView");
            var area = (StorageCabinetAreaViewModel)_parts.Get<IStorageCabinetAreaViewModel>();

            // Locate navigates to the quick find view with no scan; each of the other three asks
            // for one scan, in the order run.
            area.LocateCommand.Execute(null);
            area.PackExtraProcessCommand.Execute(null);
            area.ActiveStorageCabinetCommand.Execute(null);
            area.ExtraProcessCommand.Execute(null);

            Assert.Single(quickFind.NavigatedTo);
            Assert.Equal(new[] { PermissionEnum.StorageCabinetPackExtraProcess, PermissionEnum.ActiveStorageCabinets, PermissionEnum.StorageCabinetExtraProcess },
                         _scansAsked.Select(s => s.PermissionsRequired.Single()).ToArray());
        }

        [Fact]
        public void ACancelledOutOfServiceChoiceClosesThePopupAndTheBoardReloads()
        {
            OpenBoard(_cabinet);
            // Shows the board so it can react when the popup is cancelled.
            _parts.Navigate("StorageCabinetTopDisplayRegion", "StorageCabinetView");
            StandInServer.SetAnswer<GetAllEmptyStorageCabinetsRequest>(new StorageCabinetListResponse { Entities = new List<StorageCabinetHeaderDTO> { _cabinet } });
            var screen = (StorageCabinetOutOfServiceViewModel)_parts.AddView("StorageCabinetOutOfServiceView", _parts.Get<IStorageCabinetOutOfServiceViewModel>());
            _parts.Navigate("PopupRegion", "StorageCabinetOutOfServiceView?Process=OutOfService");
            // Loads counted so far, so the assert isolates the reload caused by cancelling.
            var loads = Sent<GetAllStorageCabinetRequest>().Count;

            screen.CancelSelectedCommand.Execute(null);

            // Cancelling makes the board load its list once more and sends no out-of-service
            // request.
            Assert.Equal(loads + 1, Sent<GetAllStorageCabinetRequest>().Count);
            Assert.Empty(_parts.Regions.Regions["PopupRegion"].ActiveViews);
            Assert.Empty(Sent<OutOfServiceRequest>());
        }

        [Fact]
        public void CabinetNotesManagedFromTheExtraProcessAreReloadedOnReturn()
        {
            AnswerLookups();
            StandInServer.SetAnswer<LockStorageCabinetRequest>(new LockUnlockResponse { IsSuccess = true });
            StandInServer.SetAnswer<GetStorageCabinetExtraProcessRequest>(new StorageCabinetExtraProcessResponse { Entity = new StorageCabinetExtraProcessDTO { IsStart = true } });
            // An AllActiveRegion keeps every view in it active, so the extra process screen stays
            // active while the notes view opens over it.
            _parts.Regions.Regions.Remove("PopupRegion");
            _parts.Regions.Regions.Add(new Microsoft.Practices.Prism.Regions.AllActiveRegion { Name = "PopupRegion" });
            var notes = _parts.AddView("StorageCabinetNoteManagementView");
            var screen = (StorageCabinetExtraProcessViewModel)_parts.AddView("StorageCabinetExtraProcessView", _parts.Get<IStorageCabinetExtraProcessViewModel>());
            _parts.Navigate("PopupRegion", "StorageCabinetExtraProcessView?id=" + _cabinet.Id);
            // Notes loaded so far, so the assert isolates the reload on return.
            var loaded = Sent<GetAllMachineNotesByTypeRequest>().Count;

            screen.ManageNotesCommand.Execute(null);
            // Simulates coming back from the notes view, which reloads the notes.
            screen.OnNavigatedBackToView(null);

            Assert.Single(notes.NavigatedTo);
            Assert.Equal(loaded + 1, Sent<GetAllMachineNotesByTypeRequest>().Count);
            // The cabinet stays locked while its notes are managed, so no unlock is sent.
            Assert.Empty(Sent<UnlockStorageCabinetRequest>());
        }

        [Fact]
        public void TheAreaTakesACabinetOutOfServiceOrBackOnlyBehindAnOperatorScan()
        {
            var area = (StorageCabinetAreaViewModel)_parts.Get<IStorageCabinetAreaViewModel>();

            // Both commands stop at an operator scan, one per command, and open no popup.
            area.OutOfServiceCommand.Execute(null);
            area.ReturnToServiceCommand.Execute(null);

            Assert.Equal(new[] { PermissionEnum.StorageCabinetOutOfService, PermissionEnum.StorageCabinetReturnToService },
                         _scansAsked.Select(s => s.PermissionsRequired.Single()).ToArray());
            Assert.Empty(_parts.ViewsIn("PopupRegion"));
        }

        [Fact]
        public void TheAlternativePriorityGridSwapsTheStandardGridForThePacksInTheArea()
        {
            var packsInArea = _parts.AddView("ModulePacksInAreaView");
            var priorities = _parts.AddView("ModulePackPriorityView");
            var area = (StorageCabinetAreaViewModel)_parts.Get<IStorageCabinetAreaViewModel>();

            // Switching on shows the packs-in-area grid; switching off shows the standard priority
            // grid, each navigated once.
            area.IsAlternativePriorityGrid = true;
            area.IsAlternativePriorityGrid = false;

            Assert.Single(packsInArea.NavigatedTo);
            Assert.Single(priorities.NavigatedTo);
            // After switching back, the authorization's display type is None.
            Assert.Equal(PriorityGridDisplayTypeEnum.None, _parts.Authorization.PriorityGridDisplayType);
        }
    }
}
