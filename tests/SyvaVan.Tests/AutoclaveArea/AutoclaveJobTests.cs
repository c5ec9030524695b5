/*
 * Runs the autoclave module's view models end to end against scripted server answers. Each test
 * sets answers with StandInServer.SetAnswer, triggers a command, a navigation or an event, then
 * checks two things: the requests captured in StandInServer.ReceivedRequests, and the
 * operator-scan, notification and confirmation payloads the constructor's subscriptions record.
 * The constructor resets the server, answers the site settings, composes the parts with their
 * regions and subscribes; Dispose resets the server again. Helpers open the autoclave and trolley
 * boards, answer the lookups and filter the sent requests by type. Private members are reached by
 * reflection where a screen cannot be built or driven through its public surface.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.Autoclave.Events;
using SyvaVan.Client.Modules.Autoclave.Services;
using SyvaVan.Client.Modules.Autoclave.ViewModels;
using SyvaVan.Client.Modules.CrossModule.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Autoclave;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.Autoclave;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.Responses.Washer;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Autoclave;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Tests.Infrastructure;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.AutoclaveArea
{
    /// <summary>
    /// The autoclave jobs through their view models, composed by MEF from the real parts, the real
    /// dispatcher and the server stand-in. Nobody is signed in: each job that needs an operator
    /// stops at the operator scan it asks for, the module's licence is refused, and no area mode
    /// comes with a workstation login, so the board's autoclaves are never opened for loading or
    /// unloading. The area scan, load and trolley load screens build WPF colour converters (and
    /// write brushes) as they are made, so under Mono their jobs are followed up to the step that
    /// opens them.
    /// </summary>
    public sealed class AutoclaveJobTests : IDisposable
    {
        /// <summary>
        /// The composable types given to ClientParts. The tests fetch their view models and
        /// services from this composition through _parts.Get. AutoclaveLoadViewModel is not listed;
        /// it is made with WithoutItsConstructor instead.
        /// </summary>
        private static readonly Type[] Parts =
        {
            typeof(MenuItemViewModel), typeof(AutoclaveAreaViewModel), typeof(CommonViewModel), typeof(AutoclaveViewModel),
            typeof(AutoclaveLoadUnloadService), typeof(AutoclaveTrolleysViewModel), typeof(AutoclaveTrolleyLoadUnloadService),
            typeof(SelectAutoclaveViewModel), typeof(AutoclaveExtraProcessViewModel), typeof(AutoclaveOutOfServiceViewModel),
            typeof(SelectAutoclaveTrolleyViewModel), typeof(ConfirmAutoclaveTrolleyViewModel), typeof(AutoclaveUnloadViewModel),
            typeof(PackAlertService), typeof(LookupsDataService)
        };

        /// <summary>
        /// Gives the tests the event aggregator (Events), the region manager (Regions), view
        /// registration (AddView), navigation and lookups into the composition.
        /// </summary>
        private readonly ClientParts _parts;
        /// <summary>
        /// Each OperatorScanRequiredEvent payload in publish order. Tests read PermissionsRequired
        /// to tell which job asked. An empty list shows that no job got as far as asking for an
        /// operator.
        /// </summary>
        private readonly List<OperatorRequirements> _scansAsked = new List<OperatorRequirements>();
        /// <summary>
        /// Every ShowNotifcationEvent payload in publish order. Tests compare its Title or Content,
        /// usually after Single to prove exactly one notice was raised.
        /// </summary>
        private readonly List<ShowNotificationEventArgs> _notices = new List<ShowNotificationEventArgs>();
        /// <summary>
        /// Every ShowConfirmationEvent payload. Tests answer a question by calling its
        /// CallbackWithConfirmation, which lets the flow behind it carry on.
        /// </summary>
        private readonly List<ShowConfirmationEventArgs> _questions = new List<ShowConfirmationEventArgs>();
        /// <summary>
        /// An active autoclave ready to load, shared by many tests. xUnit builds a new instance for
        /// each test, so each test gets a fresh Guid.
        /// </summary>
        private readonly AutoclaveHeaderDTO _autoclave = new AutoclaveHeaderDTO { Id = Guid.NewGuid(), Name = "A1", IsActive = true, Status = TrackedEntityStatusEnum.AutoclaveReadytoload };

        public AutoclaveJobTests()
        {
            // StandInServer is static. Resetting it first clears answers and captured requests
            // left by any earlier test before this test's answers are set.
            StandInServer.Reset();
            // Settings are answered before composition, with no boolean setting switched on. Tests
            // that need one call AnswerSettings again before opening the screens that read it.
            AnswerSettings();
            // Every region the tests navigate to or inspect is named here. Main and popup regions
            // come first, then the autoclave area's display regions.
            _parts = new ClientParts(Parts, "MainRegion", "PopupRegion", "AutoclaveTopDisplayRegion", "AutoclaveCentreDisplayRegion", "AutoclaveScanDisplayRegion",
                                     "AutoclavePriorityDisplayRegion", "AutoclavePrioritySummaryDisplayRegion");
            // These subscriptions are made once the parts exist, so every payload the composed
            // view models publish afterwards is recorded in the lists above.
            _parts.Events.GetEvent<OperatorScanRequiredEvent>().Subscribe(r => _scansAsked.Add(r));
            _parts.Events.GetEvent<ShowNotifcationEvent>().Subscribe(n => _notices.Add(n));
            _parts.Events.GetEvent<ShowConfirmationEvent>().Subscribe(q => _questions.Add(q));
        }

        public void Dispose()
        {
            // Resetting again keeps this test's answers and captured requests out of whichever
            // test runs next on the static server.
            StandInServer.Reset();
        }

        /// <summary>
        /// The boards' refresh rates (a timer needs a rate above zero) and the switched-on settings.
        /// </summary>
        private static void AnswerSettings(params SettingEnum[] switchedOn)
        {
            // Both board refresh rates are answered. SystemSettingDTO.Value is a string, so the
            // rate is given as text.
            var rates = new[] { SystemSettingEnum.ModuleAutoclaveRefresh, SystemSettingEnum.AutoclaveTrolleyRefreshRateDisplayBoardSeconds };
            // Each switchedOn entry becomes a SettingDTO with BooleanValue true, keyed by
            // ReferenceCode. With no arguments the Settings list is empty, which the
            // trolley-setting test relies on to keep the centre region empty.
            StandInServer.SetAnswer<GetCurrentSiteSettingsRequest>(new SiteSettingsResponse
            {
                Entity = new SiteSettingsDTO
                {
                    Settings = switchedOn.Select(s => new SettingDTO { BooleanValue = true, SettingDefinition = new SettingDefinitionDTO { ReferenceCode = s } }).ToList(),
                    SystemSettings = rates.Select(r => new SystemSettingDTO { SystemSetting = r, Value = "3600" }).ToList()
                }
            });
        }

        private static IList<T> Sent<T>()
        {
            // Filters the captured requests by type, keeping send order. Tests take Single to
            // prove one request was sent, First or Last to pick by order, or Count to compare
            // before and after an action.
            return StandInServer.ReceivedRequests.OfType<T>().ToList();
        }

        /// <summary>
        /// A board reads its refresh rate in OnNavigatedToView, before a region activates it and
        /// starts its timer; so each board here reads its rate and loads once before it is shown.
        /// </summary>
        private AutoclaveViewModel OpenAutoclaves(params AutoclaveHeaderDTO[] autoclaves)
        {
            // The list answer must be set before the board loads, because OnNavigatedToView
            // fetches the autoclaves.
            StandInServer.SetAnswer<GetAllAutoclaveRequest>(new AutoclaveListResponse { Entities = autoclaves.ToList() });
            // Registers the composed view model under the view name, so navigating a region to
            // "AutoclaveView" finds this instance.
            var board = (AutoclaveViewModel)_parts.AddView("AutoclaveView", _parts.Get<IAutoclaveViewModel>());
            // Both arguments are null. The call is made directly so the board holds its autoclaves
            // before the test runs commands against it.
            board.OnNavigatedToView(null, null);
            return board;
        }

        private AutoclaveTrolleysViewModel OpenTrolleys(params AutoclaveTrolleyHeaderDTO[] trolleys)
        {
            // Same order as OpenAutoclaves: the trolley list is answered first, then the board is
            // registered and loaded once.
            StandInServer.SetAnswer<GetAllAutoclaveTrolleyRequest>(new AutoclaveTrolleyListResponse { Entities = trolleys.ToList() });
            var board = (AutoclaveTrolleysViewModel)_parts.AddView("AutoclaveTrolleysView", _parts.Get<IAutoclaveTrolleysViewModel>());
            board.OnNavigatedToView(null, null);
            return board;
        }

        private static void AnswerLookups(params LookupHeaderDTO[] actions)
        {
            // Screens that open the unload or extra process ask for extra-process actions, machine
            // notes or both as they open. With no actions given, the action list comes back empty.
            StandInServer.SetAnswer<GetAutoclaveExtraProcessActionListRequest>(new LookupListResponse { Entities = actions.ToList() });
            // The notes list starts empty. Fail tests replace this answer after opening so the
            // later failure-note request gets their reason.
            StandInServer.SetAnswer<GetAllMachineNotesByTypeRequest>(new MachineNoteListResponse { Entities = new List<ForeignKeyItem>() });
        }

        [Fact]
        public void WithoutALicenceTheMenuEntryDoesNotOpenTheAutoclaveArea()
        {
            // Registers a view under the name with no view model. Its NavigatedTo list records
            // each navigation that reaches it, which the assertions read.
            var area = _parts.AddView("AutoclaveAreaView");
            var menu = (MenuItemViewModel)_parts.Get<IMenuItemViewModel>();

            // The module's licence is refused, so the command raises one notification instead of
            // navigating MainRegion to the area.
            menu.ShowAutoclaveAreaCommand.Execute(null);

            Assert.Empty(area.NavigatedTo);
            Assert.Equal("Module Not Licensed", _notices.Single().Title);
        }

        [Fact]
        public void TheAreaFillsItsRegionsAndShowsResetCycleWhenAMachineNeedsIt()
        {
            // Switching ShowAutoclaveTrolleyButtons on is what puts the trolley board into the
            // centre region; the next test shows the region empty without it.
            AnswerSettings(SettingEnum.ShowAutoclaveTrolleyButtons);
            var autoclaves = OpenAutoclaves(_autoclave);
            var trolleys = OpenTrolleys();
            var scan = _parts.AddView("AutoclaveAreaScanView");
            var priorities = _parts.AddView("ModulePackPriorityView");
            // Answering true here is what makes the area show its reset-cycle control.
            StandInServer.SetAnswer<GetCycleResetMachineRequest>(new CycleResetMachineResponse { AnyCycleResetMachine = true });
            var area = (AutoclaveAreaViewModel)_parts.AddView("AutoclaveAreaView", _parts.Get<IAutoclaveAreaViewModel>());

            // Navigating the main region to the area fills its sub-regions. The assertions check
            // the top and centre boards and the scan and priority views, and that the cycle-reset
            // query asked about machines.
            _parts.Navigate("MainRegion", "AutoclaveAreaView");

            Assert.Contains(autoclaves, _parts.ViewsIn("AutoclaveTopDisplayRegion"));
            Assert.Contains(trolleys, _parts.ViewsIn("AutoclaveCentreDisplayRegion"));
            Assert.Single(scan.NavigatedTo);
            Assert.Single(priorities.NavigatedTo);
            Assert.Same(_autoclave, autoclaves.Autoclaves.Single());
            Assert.Equal(TrackedEntityTypeEnum.Machine, Sent<GetCycleResetMachineRequest>().Single().FunctionType);
            Assert.True(area.IsResetCycleNumberVisible);
        }

        [Fact]
        public void WithoutTheTrolleySettingTheCentreRegionStaysEmpty()
        {
            // No autoclaves and no trolley setting. The trolley board is never registered and the
            // centre region must stay empty.
            OpenAutoclaves();
            _parts.AddView("AutoclaveAreaScanView");
            _parts.AddView("ModulePackPriorityView");
            _parts.AddView("AutoclaveAreaView", _parts.Get<IAutoclaveAreaViewModel>());

            _parts.Navigate("MainRegion", "AutoclaveAreaView");

            Assert.Empty(_parts.ViewsIn("AutoclaveCentreDisplayRegion"));
        }

        [Fact]
        public void AnAutoclaveChosenOnTheBoardIsFetchedAndRefusedWhenTheAreaDoesNotLoad()
        {
            var board = OpenAutoclaves(_autoclave);
            // Choosing an autoclave does not rely on the board's copy: the command fetches the
            // header again by id, and this answer is what it decides on.
            StandInServer.SetAnswer<GetAutoclaveHeaderRequest>(new AutoclaveHeaderResponse { Entity = _autoclave });

            // The freshly fetched autoclave is ready to load. No area mode comes with a
            // workstation login, so the load is refused with a notice before any operator scan.
            board.LoadUnloadAutoclaveCommand.Execute(_autoclave.Id);

            Assert.Equal(_autoclave.Id, Sent<GetAutoclaveHeaderRequest>().Single().EntityId);
            Assert.Equal("The Load Autoclave function is not enabled for this area", _notices.Single().Content);
            Assert.Empty(_scansAsked);
        }

        [Fact]
        public void AnAutoclaveWhoseCycleStartedMeanwhileIsSkippedWithoutAWord()
        {
            var board = OpenAutoclaves(_autoclave);
            // The fetched header now reports a cycle in progress, though the board row was ready
            // to load. The command must give up quietly, with no notice and no scan request.
            StandInServer.SetAnswer<GetAutoclaveHeaderRequest>(new AutoclaveHeaderResponse
            {
                Entity = new AutoclaveHeaderDTO { Id = _autoclave.Id, IsActive = true, Status = TrackedEntityStatusEnum.AutoclaveInProgress }
            });

            board.LoadUnloadAutoclaveCommand.Execute(_autoclave.Id);

            Assert.Empty(_notices);
            Assert.Empty(_scansAsked);
        }

        [Fact]
        public void ABusyOutOfServiceOrRunningAutoclaveCannotBeChosenAndTheServiceRefusesTheRest()
        {
            // Each autoclave fails exactly one board check: one active session, out of service, or
            // a cycle in progress. The command's CanExecute is false for each, and also for a null
            // id.
            var busy = new AutoclaveHeaderDTO { Id = Guid.NewGuid(), NoOfActiveSessions = 1 };
            var outOfService = new AutoclaveHeaderDTO { Id = Guid.NewGuid(), OutOfService = true };
            var running = new AutoclaveHeaderDTO { Id = Guid.NewGuid(), Status = TrackedEntityStatusEnum.AutoclaveInProgress };
            var board = OpenAutoclaves(busy, outOfService, running);

            Assert.False(board.LoadUnloadAutoclaveCommand.CanExecute(busy.Id));
            Assert.False(board.LoadUnloadAutoclaveCommand.CanExecute(outOfService.Id));
            Assert.False(board.LoadUnloadAutoclaveCommand.CanExecute(running.Id));
            Assert.False(board.LoadUnloadAutoclaveCommand.CanExecute(null));

            // The service is called directly to reach the checks behind the board's CanExecute.
            var service = _parts.Get<IAutoclaveLoadUnloadService>();
            // IsActive defaults to false, so this header is refused first as not active.
            service.LoadUnloadAutoclave(new AutoclaveHeaderDTO { Name = "A9" });
            service.LoadUnloadAutoclave(new AutoclaveHeaderDTO { IsActive = true, OutOfService = true });
            // A finished autoclave would be unloaded, but unloading is not enabled for this area
            // either.
            service.LoadUnloadAutoclave(new AutoclaveHeaderDTO { IsActive = true, Status = TrackedEntityStatusEnum.AutoclaveFinished });
            // A failed status is refused with a message built from StatusDescr, so "Failed"
            // appears in the text.
            service.LoadUnloadAutoclave(new AutoclaveHeaderDTO { IsActive = true, Status = TrackedEntityStatusEnum.AutoclaveFailed, StatusDescr = "Failed" });

            // The four notices arrive in call order, one per refused header, and no operator scan
            // is asked for.
            Assert.Equal(new[] { "Autoclave is not Active", "Autoclave is Out Of Service", "The Unload Autoclave function is not enabled for this area",
                                 "Unable to proceed as autoclave is at status Failed" },
                         _notices.Select(n => (string)n.Content).ToArray());
            Assert.Empty(_scansAsked);
        }

        [Fact]
        public void ATrolleyChosenOnTheTrolleyBoardOpensItsLoadScreenBehindAnOperatorScan()
        {
            // A clean trolley passes every check. The command stops at the operator scan, asking
            // only for the trolley load and unload permission, because nobody is signed in.
            var trolley = new AutoclaveTrolleyHeaderDTO { Id = Guid.NewGuid(), Name = "T1", Status = TrackedEntityStatusEnum.TrolleyClean };
            var board = OpenTrolleys(trolley);

            board.LoadUnloadAutoclaveTrolleyCommand.Execute(trolley.Id);

            Assert.Equal(new[] { PermissionEnum.Perm_Autoclaving_Trolley_LoadAndUnload }, _scansAsked.Single().PermissionsRequired);
        }

        [Fact]
        public void ABusyOrAutoclavingTrolleyCannotBeChosenAndATrolleyInAnotherStatusIsRefused()
        {
            // A busy trolley and one inside an autoclave are disabled on the board. A loaded
            // trolley is enabled but refused when run, and the refusal quotes its StatusDescr.
            var busy = new AutoclaveTrolleyHeaderDTO { Id = Guid.NewGuid(), NoOfActiveSessions = 1, Status = TrackedEntityStatusEnum.TrolleyClean };
            var inAutoclave = new AutoclaveTrolleyHeaderDTO { Id = Guid.NewGuid(), Status = TrackedEntityStatusEnum.AutoclaveTrolleyInAutoClave };
            var loaded = new AutoclaveTrolleyHeaderDTO { Id = Guid.NewGuid(), Status = TrackedEntityStatusEnum.AutoclaveTrolleyLoaded, StatusDescr = "Loaded" };
            var board = OpenTrolleys(busy, inAutoclave, loaded);

            Assert.False(board.LoadUnloadAutoclaveTrolleyCommand.CanExecute(busy.Id));
            Assert.False(board.LoadUnloadAutoclaveTrolleyCommand.CanExecute(inAutoclave.Id));
            board.LoadUnloadAutoclaveTrolleyCommand.Execute(loaded.Id);

            Assert.Equal("Unable to proceed as autoclave trolley is at status Loaded", _notices.Single().Content);
            Assert.Empty(_scansAsked);
        }

        [Fact]
        public void AChangedTrolleyLoadReloadsTheTrolleyBoard()
        {
            OpenTrolleys();
            // Activating the board in its region is needed so the update event below makes it
            // reload.
            _parts.Navigate("AutoclaveCentreDisplayRegion", "AutoclaveTrolleysView");
            // Counts the list requests already made by opening and activation, so the assertion
            // measures exactly the reload caused by the event.
            var before = Sent<GetAllAutoclaveTrolleyRequest>().Count;

            _parts.Events.GetEvent<AutoclaveTrolleyLoadUpdatedEvent>().Publish(null);

            Assert.Equal(before + 1, Sent<GetAllAutoclaveTrolleyRequest>().Count);
        }

        [Fact]
        public void ATrolleyBoardHiddenWhileItReloadsDoesNotStartPollingAgain()
        {
            var board = OpenTrolleys();
            _parts.Navigate("AutoclaveCentreDisplayRegion", "AutoclaveTrolleysView");
            // When the reload announces BusyProcessBeginEvent, the board is deactivated
            // mid-reload. This mimics the user leaving the trolley board while it is fetching.
            _parts.Events.GetEvent<BusyProcessBeginEvent>().Subscribe(b => _parts.Regions.Regions["AutoclaveCentreDisplayRegion"].Deactivate(board));

            _parts.Events.GetEvent<AutoclaveTrolleyLoadUpdatedEvent>().Publish(null);

            // The timer is a private field, so it is read by reflection. After the reload
            // finishes, the hidden board must leave it stopped.
            var timer = (TimerInstance)typeof(AutoclaveTrolleysViewModel).GetField("_refreshTimer", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(board);
            Assert.False(board.IsActive);
            Assert.False(timer.IsRunning());
        }

        /// <summary>
        /// The load screen's LoadFromTrolleyCommand opens these two popups: the loaded trolleys
        /// free of other sessions are offered, and the chosen one's packs are confirmed and
        /// handed back to the load screen.
        /// </summary>
        [Fact]
        public void LoadingFromATrolleyOffersTheLoadedFreeTrolleysAndHandsTheConfirmedOneBack()
        {
            var loaded = new AutoclaveTrolleyHeaderDTO { Id = Guid.NewGuid(), Name = "T1", Status = TrackedEntityStatusEnum.AutoclaveTrolleyLoaded };
            var busy = new AutoclaveTrolleyHeaderDTO { Id = Guid.NewGuid(), Status = TrackedEntityStatusEnum.AutoclaveTrolleyLoaded, NoOfActiveSessions = 1 };
            var empty = new AutoclaveTrolleyHeaderDTO { Id = Guid.NewGuid(), Status = TrackedEntityStatusEnum.AutoclaveTrolleyEmpty };
            // Of the three trolleys, only the loaded one with no active session is offered. The
            // busy loaded one and the empty one are filtered out.
            StandInServer.SetAnswer<GetAllAutoclaveTrolleyRequest>(new AutoclaveTrolleyListResponse { Entities = new List<AutoclaveTrolleyHeaderDTO> { loaded, busy, empty } });
            var trolleyLoad = new AutoclaveTrolleyLoadDTO { Id = loaded.Id, Packs = new List<PackTrackingAutoclaveDTO> { new PackTrackingAutoclaveDTO { Description = "Tray" } } };
            StandInServer.SetAnswer<GetAutoclaveTrolleyLoadRequest>(new AutoclaveTrolleyLoadResponse { Entity = trolleyLoad });
            AutoclaveTrolleyLoadDTO handedBack = null;
            // Captures the load handed back to the load screen. The assertion checks it is the
            // very object the server answered, not a copy.
            _parts.Events.GetEvent<AutoclaveTrolleySelectedEvent>().Subscribe(t => handedBack = t);
            var select = (SelectAutoclaveTrolleyViewModel)_parts.AddView("SelectAutoclaveTrolleyView", _parts.Get<ISelectAutoclaveTrolleyViewModel>());
            var confirm = (ConfirmAutoclaveTrolleyViewModel)_parts.AddView("ConfirmAutoclaveTrolleyView", _parts.Get<IConfirmAutoclaveTrolleyViewModel>());
            _parts.Navigate("PopupRegion", "SelectAutoclaveTrolleyView");

            Assert.Same(loaded, select.AutoclaveTrolleys.Single());
            // Confirm stays disabled until a trolley is chosen by setting
            // SelectedAutoclaveTrolleyId.
            Assert.False(select.ConfirmAutoclaveTrolleyCommand.CanExecute());
            select.SelectedAutoclaveTrolleyId = loaded.Id;
            // Confirming fetches the chosen trolley's load by id and opens the confirm popup with
            // its packs. The confirm popup's OkCommand then publishes that load.
            select.ConfirmAutoclaveTrolleyCommand.Execute();

            Assert.Equal(loaded.Id, Sent<GetAutoclaveTrolleyLoadRequest>().Single().EntityId);
            Assert.Equal("Tray", confirm.Packs.Single().Description);
            confirm.OkCommand.Execute();
            Assert.Same(trolleyLoad, handedBack);
        }

        [Fact]
        public void AScannedTrolleyIsConfirmedAndAFailedScanIsReported()
        {
            var trolleyId = Guid.NewGuid();
            // The select popup asks for the trolley list as it opens, so an empty list is answered
            // even though only scanning is tested.
            StandInServer.SetAnswer<GetAllAutoclaveTrolleyRequest>(new AutoclaveTrolleyListResponse { Entities = new List<AutoclaveTrolleyHeaderDTO>() });
            StandInServer.SetAnswer<ScanAutoclaveTrolleyRequest>(new ScanAutoclaveTrolleyResponse
            {
                ScanAutoclaveTrolleyResult = new ScanAutoclaveTrolleyResultDTO { Status = ScanStatusEnum.FailOnly, Information = "Trolley not loaded" }
            });
            var confirm = _parts.AddView("ConfirmAutoclaveTrolleyView");
            var select = (SelectAutoclaveTrolleyViewModel)_parts.AddView("SelectAutoclaveTrolleyView", _parts.Get<ISelectAutoclaveTrolleyViewModel>());
            _parts.Navigate("PopupRegion", "SelectAutoclaveTrolleyView");

            // ScannedCode is kept after a failed scan. Both scans below send "T2", as the final
            // assertion shows.
            select.ScannedCode = "T2";
            // A FailOnly result shows its Information as a notice and does not open the confirm
            // popup.
            select.DoScan.Execute(null);
            Assert.Equal("Trolley not loaded", _notices.Single().Content);
            Assert.Empty(confirm.NavigatedTo);

            // With Status None the scan succeeds. The confirm popup is opened with the scanned
            // trolley's id as its "id" parameter.
            StandInServer.SetAnswer<ScanAutoclaveTrolleyRequest>(new ScanAutoclaveTrolleyResponse
            {
                ScanAutoclaveTrolleyResult = new ScanAutoclaveTrolleyResultDTO { Status = ScanStatusEnum.None, AutoclaveTrolley = new AutoclaveTrolleyHeaderDTO { Id = trolleyId } }
            });
            select.DoScan.Execute(null);

            Assert.Equal(new[] { "T2", "T2" }, Sent<ScanAutoclaveTrolleyRequest>().Select(r => r.ScannedCode).ToArray());
            Assert.Equal(trolleyId.ToString(), confirm.NavigatedTo.Single().Parameters["id"]);
        }

        [Fact]
        public void UnloadingLocksTheAutoclaveThenLoadsItsLoadForUnloading()
        {
            // The lock must succeed before the load is requested; a later test shows a refused
            // lock's reason shown instead.
            StandInServer.SetAnswer<LockAutoclaveRequest>(new LockUnlockResponse { IsSuccess = true });
            // The load arrives with process type Unloaded. The screen must reset it to None, as
            // asserted below.
            StandInServer.SetAnswer<GetAutoclaveLoadRequest>(new AutoclaveLoadResponse
            {
                Entity = new AutoclaveLoadDTO { Id = _autoclave.Id, AutoclaveProcessType = AutoclaveProcessTypeEnum.Unloaded, Packs = new List<PackTrackingAutoclaveDTO> { new PackTrackingAutoclaveDTO() } }
            });
            AnswerLookups();
            var screen = (AutoclaveUnloadViewModel)_parts.AddView("AutoclaveUnloadView", _parts.Get<IAutoclaveUnloadViewModel>());

            // The autoclave id is passed as the "id" query parameter, and it is sent both in the
            // lock request and in the unloading load request.
            _parts.Navigate("PopupRegion", "AutoclaveUnloadView?id=" + _autoclave.Id);

            Assert.Equal(_autoclave.Id, Sent<LockAutoclaveRequest>().Single().AutoclaveId);
            // First is used rather than Single, so the check holds even if the screen asks for the
            // load again later.
            var load = Sent<GetAutoclaveLoadRequest>().First();
            Assert.Equal(_autoclave.Id, load.EntityId);
            Assert.True(load.isUnloading);
            Assert.Equal("Unload Autoclave", screen.Title);
            Assert.Equal(AutoclaveProcessTypeEnum.None, screen.Model.AutoclaveProcessType);
            Assert.Equal(MachineNoteTypeEnum.AutoclaveNote, Sent<GetAllMachineNotesByTypeRequest>().Single().MachineNoteType);
            // With one pack in the load, failing the whole load is already allowed before anything
            // is selected.
            Assert.True(screen.FailAllCommand.CanExecute(null));
        }

        private AutoclaveUnloadViewModel OpenUnload(PackTrackingAutoclaveDTO pack)
        {
            StandInServer.SetAnswer<LockAutoclaveRequest>(new LockUnlockResponse { IsSuccess = true });
            StandInServer.SetAnswer<GetAutoclaveLoadRequest>(new AutoclaveLoadResponse
            {
                Entity = new AutoclaveLoadDTO { Id = _autoclave.Id, CycleId = Guid.NewGuid(), Packs = new List<PackTrackingAutoclaveDTO> { pack } }
            });
            AnswerLookups();
            var screen = (AutoclaveUnloadViewModel)_parts.AddView("AutoclaveUnloadView", _parts.Get<IAutoclaveUnloadViewModel>());
            // Opening locks the autoclave and loads it for unloading, with the same answers as the
            // test above, so tests start from a screen holding the one pack.
            _parts.Navigate("PopupRegion", "AutoclaveUnloadView?id=" + _autoclave.Id);
            return screen;
        }

        /// <summary>
        /// Failing an item asks to confirm, then where the failed item goes back to, then why
        /// (from the autoclave failure notes); the pack is then saved with that route and reason.
        /// </summary>
        [Fact]
        public void FailingAnItemAsksWhereItGoesBackAndWhyThenSavesThePack()
        {
            var pack = new PackTrackingAutoclaveDTO { Id = Guid.NewGuid(), PackId = Guid.NewGuid(), Quantity = 1 };
            var screen = OpenUnload(pack);
            var reason = new ForeignKeyItem { Id = Guid.NewGuid(), Description = "Wet pack" };
            // Replaces the empty notes answer after opening, so only the failure-note request made
            // during the fail flow returns this reason.
            StandInServer.SetAnswer<GetAllMachineNotesByTypeRequest>(new MachineNoteListResponse { Entities = new List<ForeignKeyItem> { reason } });
            ShowQuickOptionEventArgs route = null;
            ShowQuickListEventArgs why = null;
            _parts.Events.GetEvent<ShowQuickOptionEvent>().Subscribe(o => route = o);
            _parts.Events.GetEvent<ShowQuickListEvent>().Subscribe(l => why = l);

            screen.SelectedPack = screen.Packs.Single();
            // Failing needs a selected pack. The command first raises a confirmation, which is
            // accepted on the next line.
            screen.FailItemCommand.Execute(null);
            _questions.Single().CallbackWithConfirmation(true);
            var options = (OptionsViewModel)route.Content;
            // The route popup offers three options in this order. The first is checked at the
            // start, so the test unchecks it before choosing packing.
            Assert.Equal(new[] { "ToAutoclave", "ToPacking", "ToWashArea" }, options.QuickOptions.Select(o => o.EnumName).ToArray());
            options.QuickOptions[0].IsChecked = false;
            options.QuickOptions[1].IsChecked = true;
            // Accepting the route is what makes the screen ask for failure notes and show the
            // reason list.
            route.Callback(true, options);

            // Last picks the failure-note request, which comes after the ordinary note request
            // made on opening.
            Assert.Equal(MachineNoteTypeEnum.AutoclaveFailureNote, Sent<GetAllMachineNotesByTypeRequest>().Last().MachineNoteType);
            var list = (QuickListDTO)why.Content;
            list.SelectedValue = reason.Id;
            // Choosing a reason by Id saves the pack at once. The saved entity carries the
            // reason's Description as ReasonText.
            why.Callback(true, list);

            var saved = Sent<SaveAutoclavePackRequest>().Single().Entity;
            Assert.Equal(pack.Id, saved.Id);
            // The packing route maps to FailedAutoclaveToPacking on the saved pack.
            Assert.Equal(PackProcessTypeEnum.FailedAutoclaveToPacking, saved.ProcessType);
            Assert.Equal("Wet pack", saved.ReasonText);
            // Saving clears the selection.
            Assert.Null(screen.SelectedPack);
        }

        [Fact]
        public void FailingTheWholeLoadBackToTheWashAreaMarksTheLoadThenAsksForAnOperatorToSave()
        {
            var screen = OpenUnload(new PackTrackingAutoclaveDTO { Id = Guid.NewGuid() });
            var reason = new ForeignKeyItem { Id = Guid.NewGuid(), Description = "Cycle aborted" };
            StandInServer.SetAnswer<GetAllMachineNotesByTypeRequest>(new MachineNoteListResponse { Entities = new List<ForeignKeyItem> { reason } });
            ShowQuickOptionEventArgs route = null;
            ShowQuickListEventArgs why = null;
            _parts.Events.GetEvent<ShowQuickOptionEvent>().Subscribe(o => route = o);
            _parts.Events.GetEvent<ShowQuickListEvent>().Subscribe(l => why = l);

            // Failing the whole load needs no selected pack. It asks "Fail Load" first, then
            // follows the same route and reason popups as a single item.
            screen.FailAllCommand.Execute(null);
            Assert.Equal("Fail Load", _questions.Single().Title);
            _questions.Single().CallbackWithConfirmation(true);
            var options = (OptionsViewModel)route.Content;
            options.QuickOptions[0].IsChecked = false;
            // The third option, the wash area, maps to FailDecontam on the load model.
            options.QuickOptions[2].IsChecked = true;
            route.Callback(true, options);
            var list = (QuickListDTO)why.Content;
            list.SelectedValue = reason.Id;
            why.Callback(true, list);

            Assert.Equal(AutoclaveProcessTypeEnum.FailDecontam, screen.Model.AutoclaveProcessType);
            Assert.Equal("Cycle aborted", screen.Model.ReasonText);
            // The route and reason are written onto the model. Saving then waits behind an
            // operator scan for UnpackAutoclaveLoad, so no save request is sent.
            Assert.Equal(new[] { PermissionEnum.UnpackAutoclaveLoad }, _scansAsked.Single().PermissionsRequired);
            Assert.Empty(Sent<SaveAutoclaveLoadRequest>());
        }

        [Fact]
        public void AFailWhoseRouteIsNotConfirmedSavesNothing()
        {
            var screen = OpenUnload(new PackTrackingAutoclaveDTO { Id = Guid.NewGuid() });
            ShowQuickOptionEventArgs route = null;
            _parts.Events.GetEvent<ShowQuickOptionEvent>().Subscribe(o => route = o);

            screen.SelectedPack = screen.Packs.Single();
            screen.FailItemCommand.Execute(null);
            _questions.Single().CallbackWithConfirmation(true);
            // Declining the route popup ends the flow: no reason is asked for, nothing is saved,
            // and the pack keeps IsFailedAutoclave false.
            route.Callback(false, (OptionsViewModel)route.Content);

            Assert.Empty(Sent<SaveAutoclavePackRequest>());
            Assert.False(screen.SelectedPack.IsFailedAutoclave);
        }

        [Fact]
        public void AnAutoclaveLockedElsewhereIsNotUnloadedAndTheUserIsTold()
        {
            // A refused lock carries its FailureReason, and the screen shows that text as the one
            // notice.
            StandInServer.SetAnswer<LockAutoclaveRequest>(new LockUnlockResponse { IsSuccess = false, FailureReason = "In use on WS2" });
            StandInServer.SetAnswer<GetAutoclaveLoadRequest>(new AutoclaveLoadResponse { Entity = new AutoclaveLoadDTO { Packs = new List<PackTrackingAutoclaveDTO>() } });
            AnswerLookups();
            _parts.AddView("AutoclaveUnloadView", _parts.Get<IAutoclaveUnloadViewModel>());

            _parts.Navigate("PopupRegion", "AutoclaveUnloadView?id=" + _autoclave.Id);

            Assert.Equal("In use on WS2", _notices.Single().Content);
        }

        /// <summary>
        /// The load screen builds WPF colour converters in its constructor, so it is made without
        /// it, and its pack list and lookups are given as the constructor gives them. Under Mono its
        /// opening stops once the packs are in, where the load total colours an application
        /// resource. The locate lookup then leaves out the packs in the load, by pack id.
        /// </summary>
        [Fact]
        public void TheLocateLookupLeavesOutThePacksAlreadyInTheLoad()
        {
            var pack = new PackTrackingAutoclaveDTO { Id = Guid.NewGuid(), PackId = Guid.NewGuid(), IsTrackable = true };
            StandInServer.SetAnswer<LockAutoclaveRequest>(new LockUnlockResponse { IsSuccess = true });
            StandInServer.SetAnswer<GetAutoclaveLoadRequest>(new AutoclaveLoadResponse
            {
                Entity = new AutoclaveLoadDTO { Id = _autoclave.Id, SterileMethods = new List<ForeignKeyItem> { new ForeignKeyItem() }, Packs = new List<PackTrackingAutoclaveDTO> { pack } }
            });
            AnswerLookups();
            // The load screen is made without running its constructor, so its fields start at
            // default values. The lines that follow set the two fields the locate step needs.
            var screen = _parts.WithoutItsConstructor<AutoclaveLoadViewModel>();
            // An empty pack collection, as the constructor would create. Opening the screen fills
            // it from the scripted load.
            typeof(AutoclaveLoadViewModel).GetField("_packs", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(screen, new ObservableCollection<AutoclaveLoadViewModel.PackViewModel>());
            typeof(AutoclaveLoadViewModel).GetField("_lookupDataService", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(screen, _parts.Get<ILookupsDataService>());
            _parts.AddView("AutoclaveLoadView", screen);
            _parts.AddView("ScanPackLookUpView");
            // The popup region is asked to navigate directly. The screen locks and loads, which
            // puts the pack into _packs before the locate step runs.
            _parts.Regions.RequestNavigate("PopupRegion", "AutoclaveLoadView?id=" + _autoclave.Id);

            // LocateScanPacks is private. It opens the pack lookup with a filter set as the popup
            // region's context, and the assertion reads that filter.
            typeof(AutoclaveLoadViewModel).GetMethod("LocateScanPacks", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(screen, null);

            // The filter excludes the loaded pack by its PackId, not by the tracking row's Id.
            Assert.Equal(new[] { pack.PackId }, ((ScanPackLookUpFilterDTO)_parts.Regions.Regions["PopupRegion"].Context).AddedPackIds);
        }

        /// <summary>
        /// The load screen is made without its constructor (see above); its instrument limit counts
        /// every pack of each row already loaded.
        /// </summary>
        [Fact]
        public void TheInstrumentLimitOfALoadCountsEveryPackOfItsRows()
        {
            var screen = _parts.WithoutItsConstructor<AutoclaveLoadViewModel>();
            // Two rows of three packs, each pack holding five instruments.
            var packs = new ObservableCollection<AutoclaveLoadViewModel.PackViewModel>
            {
                new AutoclaveLoadViewModel.PackViewModel(new PackTrackingAutoclaveDTO { Quantity = 3, QtyOfInstruments = 5 }, false),
                new AutoclaveLoadViewModel.PackViewModel(new PackTrackingAutoclaveDTO { Quantity = 3, QtyOfInstruments = 5 }, false)
            };
            // The screen was made without its constructor, so the rows are written straight into
            // the private _packs field.
            typeof(AutoclaveLoadViewModel).GetField("_packs", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(screen, packs);
            var isOverMaximumLoad = typeof(AutoclaveLoadViewModel).GetMethod("IsOverMaximumLoad", BindingFlags.Instance | BindingFlags.NonPublic);

            screen.Model = new AutoclaveLoadDTO { MaxStockItems = 34 };
            // Each row counts 3 × 5 = 15, so 30 in all, and the call's 1 and 5 add 5 more for 35.
            // Against MaxStockItems 34 that is over.
            Assert.True((bool)isOverMaximumLoad.Invoke(screen, new object[] { 1, 5L, false }));
            screen.Model = new AutoclaveLoadDTO { MaxStockItems = 35 };
            // The same 35 against a limit of 35 is not over, so a total equal to the limit is
            // allowed. Counting one pack per row would give only 15 and pass both limits.
            Assert.False((bool)isOverMaximumLoad.Invoke(screen, new object[] { 1, 5L, false }));
        }

        [Fact]
        public void TheExtraProcessListsTheEmptyAutoclavesThenOpensTheChosenOne()
        {
            var failed = new AutoclaveHeaderDTO { Id = Guid.NewGuid(), Name = "A4", Status = TrackedEntityStatusEnum.ExtraProcessingFailed };
            StandInServer.SetAnswer<GetAllEmptyAutoclaveRequest>(new AutoclaveListResponse { Entities = new List<AutoclaveHeaderDTO> { _autoclave, failed } });
            var extraProcess = _parts.AddView("AutoclaveExtraProcessView");
            var select = (SelectAutoclaveViewModel)_parts.AddView("SelectAutoclaveView", _parts.Get<ISelectAutoclaveViewModel>());
            // The Process query parameter sets both the title and the RequestProcess sent with the
            // empty-autoclave request.
            _parts.Navigate("PopupRegion", "SelectAutoclaveView?Process=ExtraProcess");

            Assert.Equal("ExtraProcess", Sent<GetAllEmptyAutoclaveRequest>().Single().RequestProcess);
            Assert.Equal("Select Autoclave for Extra Process", select.Title);
            // An autoclave whose extra processing failed is listed with "(Failed)" appended to its
            // name.
            Assert.Equal("A4 (Failed)", select.AutoclaveList.Last().Name);
            Assert.False(select.OKCommand.CanExecute(null));

            select.AutoclaveId = _autoclave.Id;
            // OK stays disabled until AutoclaveId is set. Once run, it opens the extra-process
            // view with that id as the "id" parameter.
            select.OKCommand.Execute(null);

            Assert.Equal(_autoclave.Id.ToString(), extraProcess.NavigatedTo.Single().Parameters["id"]);
        }

        [Fact]
        public void TheExtraProcessLocksAndLoadsTheAutoclavePicksTheDefaultActionAndCannotBeSavedWithoutAnOperator()
        {
            var defaultAction = new LookupHeaderDTO { Id = Guid.NewGuid(), Description = "Bowie Dick", IsDefault = true };
            // Of the two actions, the one flagged IsDefault is preselected when the screen opens.
            AnswerLookups(new LookupHeaderDTO { Id = Guid.NewGuid(), Description = "Leak test" }, defaultAction);
            StandInServer.SetAnswer<LockAutoclaveRequest>(new LockUnlockResponse { IsSuccess = true });
            StandInServer.SetAnswer<GetAutoclaveExtraProcessRequest>(new AutoclaveExtraProcessResponse
            {
                Entity = new AutoclaveExtraProcessDTO { Id = _autoclave.Id, AutoclaveName = "A1", IsStart = true }
            });
            var screen = (AutoclaveExtraProcessViewModel)_parts.AddView("AutoclaveExtraProcessView", _parts.Get<IAutoclaveExtraProcessViewModel>());

            // Opening locks the autoclave, fetches its extra process, and requests the ordinary
            // autoclave notes.
            _parts.Navigate("PopupRegion", "AutoclaveExtraProcessView?id=" + _autoclave.Id);

            Assert.Equal(_autoclave.Id, Sent<LockAutoclaveRequest>().Single().AutoclaveId);
            Assert.Equal(_autoclave.Id, Sent<GetAutoclaveExtraProcessRequest>().Single().EntityId);
            // IsStart gives the "Start Process" title.
            Assert.Equal("Extra Process - Start Process", screen.Title);
            Assert.Equal(defaultAction.Id, screen.ExtraProcessActionId);
            Assert.Equal(MachineNoteTypeEnum.AutoclaveNote, Sent<GetAllMachineNotesByTypeRequest>().Single().MachineNoteType);
            // CanSave is false because no operator is signed in, and nothing is saved.
            Assert.False(screen.CanSave());
            Assert.Empty(Sent<SaveAutoclaveExtraProcessRequest>());
        }

        [Fact]
        public void AnAutoclaveWhoseLastExtraProcessFailedOffersToRerunIt()
        {
            var failedAction = Guid.NewGuid();
            AnswerLookups();
            StandInServer.SetAnswer<LockAutoclaveRequest>(new LockUnlockResponse { IsSuccess = true });
            // The last extra process failed. On opening, the screen asks "Last Extra Process
            // Failed"; accepting selects the failed action by LastFailedExtraProcessId.
            StandInServer.SetAnswer<GetAutoclaveExtraProcessRequest>(new AutoclaveExtraProcessResponse
            {
                Entity = new AutoclaveExtraProcessDTO { IsStart = true, Status = TrackedEntityStatusEnum.AutoclaveExtraProcessFail, LastFailedProcessType = "Leak test", LastFailedExtraProcessId = failedAction }
            });
            var screen = (AutoclaveExtraProcessViewModel)_parts.AddView("AutoclaveExtraProcessView", _parts.Get<IAutoclaveExtraProcessViewModel>());
            _parts.Navigate("PopupRegion", "AutoclaveExtraProcessView?id=" + _autoclave.Id);

            var question = _questions.Single();
            Assert.Equal("Last Extra Process Failed", question.Title);
            question.CallbackWithConfirmation(true);

            Assert.Equal(failedAction, screen.ExtraProcessActionId);
        }

        [Fact]
        public void ALockRefusedByTheServerClosesTheExtraProcessAndTellsTheUser()
        {
            AnswerLookups();
            // A refused lock closes the screen and shows the server's FailureReason as the only
            // notice.
            StandInServer.SetAnswer<LockAutoclaveRequest>(new LockUnlockResponse { IsSuccess = false, FailureReason = "In use by A2" });
            StandInServer.SetAnswer<GetAutoclaveExtraProcessRequest>(new AutoclaveExtraProcessResponse { Entity = new AutoclaveExtraProcessDTO { IsStart = true } });
            _parts.AddView("AutoclaveExtraProcessView", _parts.Get<IAutoclaveExtraProcessViewModel>());

            _parts.Navigate("PopupRegion", "AutoclaveExtraProcessView?id=" + _autoclave.Id);

            Assert.Equal("In use by A2", _notices.Single().Content);
        }

        [Fact]
        public void TakingAnAutoclaveOutOfServiceNeedsAReasonThenSendsItAndTellsTheBoard()
        {
            StandInServer.SetAnswer<GetAllEmptyAutoclaveRequest>(new AutoclaveListResponse { Entities = new List<AutoclaveHeaderDTO> { _autoclave } });
            var updated = 0;
            _parts.Events.GetEvent<AutoclaveLoadUpdatedEvent>().Subscribe(d => updated++);
            var screen = (AutoclaveOutOfServiceViewModel)_parts.AddView("AutoclaveOutOfServiceView", _parts.Get<IAutoclaveOutOfServiceViewModel>());
            _parts.Navigate("PopupRegion", "AutoclaveOutOfServiceView?Process=OutOfService");
            // AutoclaveId is set after navigation, because opening loads the list it is chosen
            // from.
            screen.AutoclaveId = _autoclave.Id;

            Assert.Equal("Select Autoclave to put Out Of Service", screen.Title);
            // OK stays disabled until a reason is given when taking an autoclave out of service.
            Assert.False(screen.OKCommand.CanExecute(null));
            screen.Reason = "Door seal";
            // Executing sends the reason, publishes AutoclaveLoadUpdatedEvent once so the board
            // can reload, and closes the popup.
            screen.OKCommand.Execute(null);

            var sent = Sent<OutOfServiceRequest>().Single();
            Assert.Equal(_autoclave.Id, sent.EntityId);
            Assert.Equal("Door seal", sent.DeactivationReason);
            Assert.Equal(1, updated);
            Assert.Empty(_parts.Regions.Regions["PopupRegion"].ActiveViews);
        }

        [Fact]
        public void ReturningAnAutoclaveToServiceNeedsNoNote()
        {
            StandInServer.SetAnswer<GetAllEmptyAutoclaveRequest>(new AutoclaveListResponse { Entities = new List<AutoclaveHeaderDTO> { _autoclave } });
            var screen = (AutoclaveOutOfServiceViewModel)_parts.AddView("AutoclaveOutOfServiceView", _parts.Get<IAutoclaveOutOfServiceViewModel>());
            _parts.Navigate("PopupRegion", "AutoclaveOutOfServiceView?Process=ReturnToService");
            screen.AutoclaveId = _autoclave.Id;

            // Returning to service runs with no Reason set and sends a PutInServiceRequest for the
            // chosen id.
            screen.OKCommand.Execute(null);

            Assert.Equal(_autoclave.Id, Sent<PutInServiceRequest>().Single().EntityId);
        }

        [Fact]
        public void TheAreaShortcutsLocateAndReportWithoutAScanAndAskForOperatorsForTheRest()
        {
            // Switches the calendar setting on for the area's report shortcut.
            AnswerSettings(SettingEnum.AutoclaveArea_ShowCalendarButton);
            var quickFind = _parts.AddView("QuickFindView");
            var report = _parts.AddView("DailyMachineReportView");
            // The area view model is only fetched, not navigated, so its commands run without the
            // area being shown.
            var area = (AutoclaveAreaViewModel)_parts.Get<IAutoclaveAreaViewModel>();

            // Locate and today's report navigate their views directly, and the report is passed
            // "Autoclave" as MachineType.
            area.LocateCommand.Execute(null);
            area.TodayReportCommand.Execute(null);
            // The remaining five commands each ask for one operator scan. Each asks with a single
            // permission, and the assertion checks them in command order.
            area.ExtraProcessCommand.Execute(null);
            area.OutOfServiceCommand.Execute(null);
            area.ReturnToServiceCommand.Execute(null);
            area.ActiveAutoclavesCommand.Execute(null);
            area.PackExternalDeconSendCommand.Execute(null);

            Assert.Single(quickFind.NavigatedTo);
            Assert.Equal("Autoclave", report.NavigatedTo.Single().Parameters["MachineType"]);
            Assert.Equal(new[] { PermissionEnum.SelectAutoclave_UserConfirm, PermissionEnum.AutoclaveOutOfService_UserConfirm, PermissionEnum.AutoclaveReturnToService_UserConfirm,
                                 PermissionEnum.AutoclaveArea_ActiveAutoclaves_UserConfirm, PermissionEnum.SendPackByImplant_UserConfirm },
                         _scansAsked.Select(s => s.PermissionsRequired.Single()).ToArray());
        }
    }
}
