/*
 * Runs the IAP client view models end to end. Each test composes the types in Parts into a
 * ClientParts container and scripts StandInServer's answers by request type. It then drives
 * commands and checks two things: the requests StandInServer recorded, and the operator-scan,
 * notification and confirmation events caught by the constructor's subscriptions. StandInServer is
 * static, so it is reset on construction and on Dispose, and each test starts with no answers and
 * an empty request log. Most screens are reached through Open, whose navigation makes them load.
 * Answers must therefore be set before Open is called, and that includes AnswerSettings when a
 * test needs a setting switched on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Modules.CrossModule.ViewModels;
using SyvaVan.Client.Modules.IAP.Services;
using SyvaVan.Client.Modules.IAP.ViewModels;
using SyvaVan.Client.Modules.Printing.DataServices;
using SyvaVan.Client.Modules.Printing.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Requests.IAP;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Requests.Washer;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.Responses.IAP;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.Responses.Washer;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.IAP;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common.TransferObjects.Washer;
using SyvaVan.Tests.Infrastructure;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.IAPArea
{
    /// <summary>
    /// The inspection, assembly and packing jobs through their view models, composed by MEF from
    /// the real parts (the IAP print service with the real printing parts), the real dispatcher
    /// and the server stand-in. Nobody is signed in: each job that needs an operator stops at the
    /// operator scan it asks for, and the module's licence is refused. The scan panel
    /// (IAPMainViewModel), set checking, soft pack production and reject-to-wash screens build WPF
    /// colour converters or images as they are made, so under Mono their jobs are followed up to
    /// the step that opens them.
    /// </summary>
    public sealed class IAPJobTests : IDisposable
    {
        /// <summary>
        /// The types composed into each test's container, covering both the view models the tests
        /// fetch by interface and the services (such as the IAP print service) called directly; a
        /// part fetched by a test must be listed here.
        /// </summary>
        private static readonly Type[] Parts =
        {
            typeof(MenuItemViewModel), typeof(IAPViewModel), typeof(CommonViewModel), typeof(IAPPendingPackViewModel),
            typeof(IAPReprintOptionViewModel), typeof(IAPPrintMultipleLabelViewModel), typeof(IAPAlternativePackingSearchViewModel),
            typeof(IAPAlternativePackingViewModel), typeof(SelectSoftPackViewModel), typeof(IAPTimerViewModel),
            typeof(IAPAddBatchToStockViewModel), typeof(IAPBatchIssueViewModel), typeof(IAPProcessSupplementariesViewModel),
            typeof(ProcessWorkOrderViewModel), typeof(SupervisorOverrideViewModel), typeof(AddLinenViewModel), typeof(RegisterLinenViewModel), typeof(AddEditBatchInfoViewModel), typeof(IAPPrintService), typeof(IAPDataService), typeof(PackAlertService),
            typeof(LookupsDataService), typeof(DirectPrintService), typeof(LocalReportDataService), typeof(EmbeddedPrintService),
            typeof(EmbeddedPrintDisplayService), typeof(EmbeddedPrintDirectService), typeof(BarcodeService)
        };

        /// <summary>
        /// xUnit builds a new instance of this class for each test, so each test gets its own
        /// container, event aggregator and regions.
        /// </summary>
        private readonly ClientParts _parts;
        /// <summary>
        /// Each OperatorScanRequiredEvent payload in the order raised. With nobody signed in, a job
        /// needing an operator halts at this event, so tests read the permissions asked for from
        /// here.
        /// </summary>
        private readonly List<OperatorRequirements> _scansAsked = new List<OperatorRequirements>();
        /// <summary>
        /// Tests use Single() on this list, so a step that raised two notices would fail even if
        /// the expected one was among them.
        /// </summary>
        private readonly List<ShowNotificationEventArgs> _notices = new List<ShowNotificationEventArgs>();
        /// <summary>
        /// The tests play the user by calling CallbackWithConfirmation on these; until that call,
        /// the confirmed action has not run.
        /// </summary>
        private readonly List<ShowConfirmationEventArgs> _questions = new List<ShowConfirmationEventArgs>();

        public IAPJobTests()
        {
            // Clears answers and requests that another test may have left on the shared static
            // server before this test scripts its own.
            StandInServer.Reset();
            // Set before composition, so any part that reads site settings while it is made or
            // first navigated sees the refresh rate and session period.
            AnswerSettings();
            // These region names are the ones the tests navigate or inspect: the main area, the
            // popup screens and the area's display regions.
            _parts = new ClientParts(Parts, "MainRegion", "PopupRegion", "IAPMainDisplayRegion", "PendingPackDisplayRegion",
                                     "IAPPriorityDisplayRegion", "IAPPrioritySummaryDisplayRegion");
            // Subscribed before any test acts, so no event raised while screens are made or
            // navigated is missed.
            _parts.Events.GetEvent<OperatorScanRequiredEvent>().Subscribe(r => _scansAsked.Add(r));
            _parts.Events.GetEvent<ShowNotifcationEvent>().Subscribe(n => _notices.Add(n));
            _parts.Events.GetEvent<ShowConfirmationEvent>().Subscribe(q => _questions.Add(q));
        }

        public void Dispose()
        {
            // Resets again so this test's answers and request log do not reach the next test.
            StandInServer.Reset();
        }

        /// <summary>
        /// The pending grid's refresh rate (a timer needs a rate above zero) and the switched-on
        /// settings.
        /// </summary>
        private static void AnswerSettings(params SettingEnum[] switchedOn)
        {
            // Builds one settings answer. Each switched-on SettingEnum becomes a SettingDTO with
            // BooleanValue true, so a call with no arguments gives an empty Settings list. The two
            // system settings are included on every call, for example
            // AnswerSettings(SettingEnum.IAPMainLabelEnabled) yields one setting plus both system
            // settings.
            StandInServer.SetAnswer<GetCurrentSiteSettingsRequest>(new SiteSettingsResponse
            {
                Entity = new SiteSettingsDTO
                {
                    Settings = switchedOn.Select(s => new SettingDTO { BooleanValue = true, SettingDefinition = new SettingDefinitionDTO { ReferenceCode = s } }).ToList(),
                    SystemSettings = new List<SystemSettingDTO>
                    {
                        new SystemSettingDTO { SystemSetting = SystemSettingEnum.IAPPriorityGridRefreshRate, Value = "3600" },
                        new SystemSettingDTO { SystemSetting = SystemSettingEnum.IAPSessionPeriod, Value = "30" }
                    }
                }
            });
        }

        private static IList<T> Sent<T>()
        {
            // OfType keeps the log's order, which the tests comparing sequences of scanned codes
            // rely on. ToList takes a snapshot, so requests sent later do not change a list
            // already read.
            return StandInServer.ReceivedRequests.OfType<T>().ToList();
        }

        private T Open<T>(string viewName, string query = "")
        {
            // Registers the exported T as the view for viewName, then navigates the popup region
            // with the query appended, for example "?FromFunction=VacuumPack". That navigation is
            // what makes the screen load its data.
            var screen = _parts.AddView(viewName, (object)_parts.Container.GetExportedValue<T>());
            _parts.Navigate("PopupRegion", viewName + query);
            return (T)screen;
        }

        [Fact]
        public void WithoutALicenceTheMenuEntryDoesNotOpenThePackingArea()
        {
            // AddView without a view model returns a recording view whose NavigatedTo lists each
            // navigation it received.
            var area = _parts.AddView("IAPView");
            var menu = (MenuItemViewModel)_parts.Get<IMenuItemViewModel>();

            // The licence is refused, so the command raises a notice instead of navigating.
            menu.ShowIAPAreaCommand.Execute(null);

            Assert.Empty(area.NavigatedTo);
            Assert.Equal("Module Not Licensed", _notices.Single().Title);
        }

        [Fact]
        public void TheAreaFillsItsRegionsAndThePendingGridSearchesThisSitesPendingPacks()
        {
            // Assert.Same later proves the grid shows this exact object from the answer, not a
            // rebuilt copy.
            var pending = new IAPPackPendingDTO();
            StandInServer.SetAnswer<SearchPackPendingViewRequest>(new PackPendingViewResponse { Entities = new List<IAPPackPendingDTO> { pending } });
            // The area's sub-views are registered before IAPView so that navigating to it can fill
            // its display regions.
            var scanPanel = _parts.AddView("IAPMainView");
            var priorities = _parts.AddView("ModulePackPriorityView");
            var grid = (IAPPendingPackViewModel)_parts.AddView("IAPPendingPackView", _parts.Get<IIAPPendingPackViewModel>());
            _parts.AddView("IAPView", _parts.Get<IIAPViewModel>());

            _parts.Navigate("MainRegion", "IAPView");

            Assert.Single(scanPanel.NavigatedTo);
            Assert.Single(priorities.NavigatedTo);
            Assert.Contains(grid, _parts.ViewsIn("PendingPackDisplayRegion"));
            // A single search request shows the grid searched exactly once while the area was
            // opened.
            Assert.Single(Sent<SearchPackPendingViewRequest>());
            Assert.Same(pending, grid.Results.Single());
        }

        /// <summary>
        /// Every job the area opens asks first for an operator holding its permission; edit
        /// comments opens the pack comment search as the common pack comment command does.
        /// </summary>
        [Fact]
        public void TheAreaOpensEachJobOnlyBehindAnOperatorScanWithItsPermission()
        {
            // Fetched without navigating, so only the commands themselves run.
            var area = (IAPViewModel)_parts.Get<IIAPViewModel>();

            // The commands run in the same order as the expected permission array below, so a
            // permission attached to the wrong command would show as a mismatch.
            area.IAPTimerCommand.Execute(null);
            area.ProcessSupplementariesCommand.Execute(null);
            area.ProcessWorkOrderCommand.Execute(null);
            area.BatchIssuesCommand.Execute(null);
            area.EditCommentsCommand.Execute(null);
            area.MultipleLabelsCommand.Execute(null);
            area.ProcessSoftPacksCommand.Execute(null);
            area.VacuumPackingCommand.Execute(null);
            area.TyphoonPackingCommand.Execute(null);
            area.RejectToWashCommand.Execute(null);

            // Single() on each scan's permissions also checks that every job asks for exactly one
            // permission.
            Assert.Equal(new[]
            {
                PermissionEnum.CoreIAPTimer, PermissionEnum.CoreIAPSupplementaries, PermissionEnum.CoreIAPWorkOrder, PermissionEnum.CoreIAPBatchIssues,
                PermissionEnum.CSSADEnterPackComnt, PermissionEnum.CoreIAPLabelPrinting, PermissionEnum.CoreIAPSoftPacks, PermissionEnum.CoreIAPVacuumPack,
                PermissionEnum.CoreIAPTyphoonPack, PermissionEnum.CoreIAPRejectToWash
            }, _scansAsked.Select(s => s.PermissionsRequired.Single()).ToArray());
            // An empty popup region shows that no job screen opened while the operator scan was
            // outstanding.
            Assert.Empty(_parts.ViewsIn("PopupRegion"));
        }

        [Fact]
        public void TheSupervisorOverrideRecordsTheNameTypedAsWhoMadeTheChangeAndNotThePassword()
        {
            // Empty lists are enough, because the screen only needs these lookups to answer when
            // it is opened.
            StandInServer.SetAnswer<GetAllWasherRequest>(new WasherListResponse { Entities = new List<WasherHeaderDTO>() });
            StandInServer.SetAnswer<GetSupervisorOverridePackReasonRequest>(new LookupListResponse { Entities = new List<LookupHeaderDTO>() });
            var screen = (SupervisorOverrideViewModel)Open<ISupervisorOverrideViewModel>("SupervisorOverrideView");

            screen.SupervisorName = "J Smith";
            // The password is set after the name, so the next assertions show that setting it
            // leaves both the name and ChangeImplementedBy as typed.
            screen.SupervisorPassword = "secret";

            Assert.Equal("J Smith", screen.SupervisorName);
            Assert.Equal("J Smith", screen.Model.ChangeImplementedBy);
        }

        [Fact]
        public void AReprintLoadsTheLabelDataOffersTheSwitchedOnLabelsAndRecordsTheReprint()
        {
            // Only the main label setting is on, so the screen should offer the main label and not
            // the check list.
            AnswerSettings(SettingEnum.IAPMainLabelEnabled);
            var packId = Guid.NewGuid();
            // The answer must carry IsSuccess and a print option for the screen to take up its
            // label data.
            StandInServer.SetAnswer<GetMainLabelDataRequest>(new MainLabelDataResponse { IsSuccess = true, Entity = new MainLabelDataSourceDTO { PackId = packId, PrintOption = new MainLabelPrintOptionDTO() } });
            // The query supplies the pack id and the two flags the screen reads, written as the
            // strings "False".
            var screen = Open<IIAPReprintOptionViewModel>("IAPReprintOptionView", "?id=" + packId + "&IsLimitedUsePack=False&GroupItems=False");
            var reprint = (IAPReprintOptionViewModel)screen;

            Assert.Equal(packId, Sent<GetMainLabelDataRequest>().Single().EntityId);
            Assert.True(reprint.MainLabel);
            Assert.False(reprint.CheckList);
            reprint.ReprintCommand.Execute(null);

            // One history request, counting one main label and no check lists, matching the
            // options offered.
            var history = Sent<CreateIAPPrintHistoryRequest>().Single();
            Assert.Equal(packId, history.PackId);
            Assert.Equal(1, history.PrintOptions.NoOfMainLabels);
            Assert.Equal(0, history.PrintOptions.NoOfCheckLists);
        }

        [Fact]
        public void MultipleLabelsFetchTheScannedPackThenAskForAnOperatorBeforeSaving()
        {
            AnswerSettings(SettingEnum.IAPMultipleLabelLotNumberIncreasedBy1);
            // A successful scan, so the screen goes on past the scan check to ask for an operator.
            StandInServer.SetAnswer<GetPackForIAPMultiLabelRequest>(new IAPMultiLabelScanPackResponse
            {
                Entity = new ScanPackIAPMultiLabelDTO { Status = ScanStatusEnum.Sucessful, PackId = Guid.NewGuid(), LotNumber = 100 }
            });
            StandInServer.SetAnswer<GetAllWasherRequest>(new WasherListResponse { Entities = new List<WasherHeaderDTO>() });
            var screen = (IAPPrintMultipleLabelViewModel)Open<IIAPPrintMultipleLabelViewModel>("IAPPrintMultipleLabelView");
            screen.ScannedCode = "P1";

            // Printing first fetches the scanned pack and then waits on the operator scan, so no
            // save can follow in this test.
            screen.PrintCommand.Execute(null);

            Assert.Equal("P1", Sent<GetPackForIAPMultiLabelRequest>().Single().ScannedCode);
            Assert.Equal(new[] { PermissionEnum.ScanInIAPItem }, _scansAsked.Single().PermissionsRequired);
            // Nothing is saved because the operator scan asked for was never answered.
            Assert.Empty(Sent<SaveIAPMultipleLabelRequest>());
        }

        /// <summary>
        /// A scan the server does not pass is neither saved nor printed: its message is shown and
        /// no operator is asked for.
        /// </summary>
        [Fact]
        public void MultipleLabelsShowTheMessageOfAFailedScanAndSaveNothing()
        {
            // A failed scan whose Information becomes the notice content.
            StandInServer.SetAnswer<GetPackForIAPMultiLabelRequest>(new IAPMultiLabelScanPackResponse
            {
                Entity = new ScanPackIAPMultiLabelDTO { Status = ScanStatusEnum.Failed, Information = "Pack not found" }
            });
            StandInServer.SetAnswer<GetAllWasherRequest>(new WasherListResponse { Entities = new List<WasherHeaderDTO>() });
            var screen = (IAPPrintMultipleLabelViewModel)Open<IIAPPrintMultipleLabelViewModel>("IAPPrintMultipleLabelView");
            screen.ScannedCode = "P2";

            screen.PrintCommand.Execute(null);

            Assert.Equal("Pack not found", _notices.Single().Content);
            // No operator is asked for, showing the failed status stops the job before that step.
            Assert.Empty(_scansAsked);
            Assert.Empty(Sent<SaveIAPMultipleLabelRequest>());
        }

        /// <summary>
        /// Soft pack labels are printed from the pack's main label data; when the server cannot
        /// give it, the user is told its reason.
        /// </summary>
        [Fact]
        public void ASoftPackPrintWhoseLabelDataCannotBeFetchedTellsTheUser()
        {
            // No IsSuccess and no entity, only a FailureReason for the service to pass on.
            StandInServer.SetAnswer<GetMainLabelDataRequest>(new MainLabelDataResponse { FailureReason = "No label data" });
            var pack = new SoftPackLabelDTO { PackId = Guid.NewGuid(), NoOfMainLabels = 1, Items = new List<SoftPackItemLabelDTO>() };

            // Called on the print service directly with a count of one and dates of today and
            // thirty days on; no screen is involved.
            _parts.Get<IIAPPrintService>().SoftPackPrintRequest(pack, 1, DateTime.Today, DateTime.Today.AddDays(30));

            // The label data is requested for the pack's own id before the failure is reported.
            Assert.Equal(pack.PackId, Sent<GetMainLabelDataRequest>().Single().EntityId);
            Assert.Equal("No label data", _notices.Single().Content);
        }

        /// <summary>
        /// A double click on a results grid with no row chosen does nothing.
        /// </summary>
        [Fact]
        public void ADoubleClickOnAGridWithNoRowChosenDoesNothing()
        {
            // With no scopes found, nothing is selected, so the double click command cannot run.
            var search = SearchScopes(AlternativePackingMethodEnum.VacuumPack.ToString());
            Assert.False(search.DoubleClickCommand.CanExecute(null));

            var orders = (ProcessWorkOrderViewModel)Open<IProcessWorkOrderViewModel>("ProcessWorkOrderView");
            // Running the grid select with no work order chosen must send no processing request.
            orders.GridSelectCommand.Execute(null);

            Assert.Empty(Sent<ProcessWorkOrderRequest>());
        }

        /// <summary>
        /// Answers the pack search with the given packs (none gives an empty list), opens the scope
        /// search with FromFunction in its query, types "SC1" and runs the search. The screen is
        /// returned for further checks.
        /// </summary>
        private IAPAlternativePackingSearchViewModel SearchScopes(string fromFunction, params PackHeaderDTO[] found)
        {
            StandInServer.SetAnswer<SearchPackRequest>(new PackSearchResponse { Entities = found.ToList() });
            var search = (IAPAlternativePackingSearchViewModel)Open<IIAPAlternativePackingSearchViewModel>("IAPAlternativePackingSearchView", "?FromFunction=" + fromFunction);
            search.SearchText = "SC1";
            search.LocateRecordCommand.Execute(null);
            return search;
        }

        [Fact]
        public void VacuumPackingStartsForTheOneScopeFoundOnceConfirmed()
        {
            // A released scope, the one pack the search answer returns.
            var scope = new PackHeaderDTO { Id = Guid.NewGuid(), UniqueCode = "SC1", Description = "Scope", Status = TrackedEntityStatusEnum.Released };
            // A successful scan lets the single result go on to the start question.
            StandInServer.SetAnswer<GetPackForIAPRequest>(new IAPScanPackResponse { ScanPackResult = new ScanPackIAPDTO { Status = ScanStatusEnum.ScanSucceeded } });

            SearchScopes(AlternativePackingMethodEnum.VacuumPack.ToString(), scope);

            // The vacuum search filter must include scopes in Packing status.
            var filter = Sent<SearchPackRequest>().Single().EntityFilter;
            Assert.Contains(TrackedEntityStatusEnum.Packing, filter.PackStatusToInclude);
            Assert.True(Sent<GetPackForIAPRequest>().Single().IsAlternativeScopePacking);
            Assert.Equal("Start Vacuum Packing", _questions.Single().Title);
            // Confirming the question is what sends the start request.
            _questions.Single().CallbackWithConfirmation(true);
            var start = Sent<SaveIAPAlternativePackingStartRequest>().Single();
            Assert.Equal(scope.Id, start.PackId);
            // The VacuumPack function name is saved as the VacuumDryPacking packing method.
            Assert.Equal(AlternativePackingMethodEnum.VacuumDryPacking, start.PackingMethod);
        }

        /// <summary>
        /// The Typhoon shortcut's name is carried through the search to the finishing screen,
        /// which then offers the Typhoon machines.
        /// </summary>
        [Fact]
        public void AScopeInTyphoonPackingIsFinishedOnTheTyphoonScreen()
        {
            // The machine setting is switched on, so the finishing screen loads the Typhoon
            // machines.
            AnswerSettings(SettingEnum.IsTyphoonPackingMachineRequired);
            // A scope already in TyphoonPacking status, the status the Typhoon search filters on.
            var scope = new PackHeaderDTO { Id = Guid.NewGuid(), UniqueCode = "SC1", Status = TrackedEntityStatusEnum.TyphoonPacking };
            StandInServer.SetAnswer<GetIAPAlternativePackingRequest>(new IAPAlternativePackingResponse { Entity = new IAPAlternativePackingDTO { Id = scope.Id } });
            var machine = new ForeignKeyItem { Id = Guid.NewGuid(), Description = "Typhoon 1" };
            // One machine is returned, and the screen ends with MachineId set to it.
            StandInServer.SetAnswer<GetAllTyphoonPackingMachinesRequest>(new PackingMachineListResponse { Entities = new List<ForeignKeyItem> { machine } });
            // The finishing screen is registered before the search runs, so the search can
            // navigate to it with the scope's id.
            var finish = (IAPAlternativePackingViewModel)_parts.AddView("IAPAlternativePackingView", _parts.Get<IIAPAlternativePackingViewModel>());

            SearchScopes(AlternativePackingMethodEnum.Typhoon.ToString(), scope);

            // The first status in the filter must be TyphoonPacking.
            Assert.Equal(TrackedEntityStatusEnum.TyphoonPacking, Sent<SearchPackRequest>().Single().EntityFilter.PackStatusToInclude.First());
            Assert.Equal(scope.Id, Sent<GetIAPAlternativePackingRequest>().Single().EntityId);
            Assert.Equal("Typhoon Packing", finish.Title);
            Assert.Single(Sent<GetAllTyphoonPackingMachinesRequest>());
            Assert.Equal(machine.Id, finish.MachineId);
        }

        /// <summary>
        /// The scan panel (which builds WPF converters, so Mono cannot make it) finishes a pack in
        /// Typhoon packing on the finishing screen with the Typhoon name: the finish is recorded
        /// as Typhoon packing and needs the Typhoon permission.
        /// </summary>
        [Fact]
        public void APackFinishedWithTheTyphoonNameIsRecordedAsTyphoonPacking()
        {
            var id = Guid.NewGuid();
            StandInServer.SetAnswer<GetIAPAlternativePackingRequest>(new IAPAlternativePackingResponse { Entity = new IAPAlternativePackingDTO { Id = id } });

            // Opened with both the pack id and the Typhoon function name in the query, as the scan
            // panel would open it.
            var finish = (IAPAlternativePackingViewModel)Open<IIAPAlternativePackingViewModel>("IAPAlternativePackingView", "?id=" + id + "&FromFunction=" + AlternativePackingMethodEnum.Typhoon);
            // The pass result is set before saving.
            finish.PackingPass = true;
            finish.SaveCommand.Execute(null);

            Assert.Equal(AlternativePackingMethodEnum.Typhoon, finish.Model.PackingMethod);
            // The save is held behind an operator scan asking only for the Typhoon edit
            // permission.
            Assert.Equal(PermissionEnum.IAPTyphoonPackingEdit, _scansAsked.Single().PermissionsRequired.Single());
        }

        [Fact]
        public void AScopeSearchNeedsTwoCharactersAndOneThatFindsNothingSaysSo()
        {
            // Opened with no FromFunction query, for a plain scope search.
            var search = (IAPAlternativePackingSearchViewModel)Open<IIAPAlternativePackingSearchViewModel>("IAPAlternativePackingSearchView");
            search.SearchText = "S";
            // With one character typed, the locate command cannot run; two or more are needed.
            Assert.False(search.LocateRecordCommand.CanExecute(null));

            search.SearchText = "SC9";
            search.LocateRecordCommand.Execute(null);

            // The notice quotes the typed search text inside single quotes.
            Assert.Equal("The search of 'SC9' could not find any scopes at the correct position", _notices.Single().Content);
        }

        [Fact]
        public void ASoftPackListsSoftPacksOnlyAndAScannedOneOpensItsProduction()
        {
            // The soft pack item type, whose id the screen must use both to list soft packs and to
            // scan.
            var softPackType = new LookupHeaderDTO { Id = Guid.NewGuid(), Name = LookupNameEnum.SoftPack };
            StandInServer.SetAnswer<GetInstrumentPackItemTypeLookupListRequest>(new LookupListResponse { Entities = new List<LookupHeaderDTO> { softPackType } });
            var softPack = new PackHeaderDTO { Id = Guid.NewGuid() };
            // A Process status with a pack, the answer that makes the screen open production.
            StandInServer.SetAnswer<GetSoftPackForIAPRequest>(new IAPScanPackFullResponse { ScanPackResult = new ScanPackResultDTO { Status = ScanStatusEnum.Process, Pack = softPack } });
            // Registered so the test can see production being navigated to with the pack's id.
            var production = _parts.AddView("ProduceSoftPackView");
            var screen = (SelectSoftPackViewModel)Open<ISelectSoftPackViewModel>("SelectSoftPackView");

            // Opening the screen lists packs filtered by the soft pack type id from the lookup.
            Assert.Equal(softPackType.Id, Sent<SearchPackRequest>().Single().EntityFilter.InstrumentPackItemTypeId);
            screen.ScannedCode = "LIN1";
            screen.DoScan.Execute(null);

            var scan = Sent<GetSoftPackForIAPRequest>().Single();
            Assert.Equal("LIN1", scan.ScanRequest.ScannedCode);
            Assert.Equal(softPackType.Id, scan.InstrumentSoftPackItemTypeId);
            // Navigation parameters are strings, so the id is compared as text.
            Assert.Equal(softPack.Id.ToString(), production.NavigatedTo.Single().Parameters["id"]);
        }

        /// <summary>
        /// Adding linen to a soft pack: linen at its cycle limit opens the linen alert instead;
        /// linen the server does not know is refused.
        /// </summary>
        [Fact]
        public void LinenAtItsCycleLimitRaisesTheLinenAlertAndUnknownLinenIsRefused()
        {
            // Cycle equals MaxCycles (50 of 50), so the linen is at its limit.
            var worn = new LinenDTO { Id = Guid.NewGuid(), UniqueCode = "L1", Cycle = 50, MaxCycles = 50 };
            StandInServer.SetAnswer<ScanLinenRequest>(new LinenResponse { IsSuccess = true, Entity = worn });
            var alert = _parts.AddView("LinenAlertView");
            var screen = (AddLinenViewModel)Open<IAddLinenViewModel>("AddLinenView");

            screen.ScannedCode = "L1";
            screen.DoScan.Execute(null);
            Assert.Equal("L1", Sent<ScanLinenRequest>().Single().ScannedCode);
            // The alert is navigated with the linen's MaxCycles, passed as the string "50".
            Assert.Equal("50", alert.NavigatedTo.Single().Parameters["MaxCycles"]);

            StandInServer.SetAnswer<ScanLinenRequest>(new LinenResponse { IsSuccess = false });
            screen.ScannedCode = "L9";
            screen.DoScan.Execute(null);
            // Single() also proves the first, worn scan raised no notice.
            Assert.Equal("Scanned Linen item not found.", _notices.Single().Content);
        }

        [Fact]
        public void TheTimerSavesAValidlyScannedPackAndOnlyShowsAnInvalidOne()
        {
            var pack = new PackHeaderDTO { Id = Guid.NewGuid() };
            // The first answer is Invalid with information text, so nothing should be saved.
            StandInServer.SetAnswer<IAPPackTimerRequest>(new ScannedPackResponse { ScanPackResult = new ScanPackResultDTO { Status = ScanStatusEnum.Invalid, Information = "Not packed" } });
            var timer = (IAPTimerViewModel)Open<IIAPTimerViewModel>("IAPTimerView");

            timer.ScannedCode = "P1";
            timer.ScannedPackCommand.Execute(null);
            // An invalid scan shows the server's information on the timer screen.
            Assert.Equal("Not packed", timer.ScanInformation);
            Assert.Empty(Sent<SaveIAPPackTimerRequest>());

            // The scanned code is not typed again, so the second scan reuses "P1", which the
            // invalid scan left in place.
            StandInServer.SetAnswer<IAPPackTimerRequest>(new ScannedPackResponse { ScanPackResult = new ScanPackResultDTO { Status = ScanStatusEnum.Valid, Pack = pack } });
            timer.ScannedPackCommand.Execute(null);

            Assert.Equal(new[] { "P1", "P1" }, Sent<IAPPackTimerRequest>().Select(r => r.ScanRequest.ScannedCode).ToArray());
            // The save carries the exact pack object from the valid answer.
            Assert.Same(pack, Sent<SaveIAPPackTimerRequest>().Single().Entity.pack);
            // The code is cleared after a save, ready for the next scan.
            Assert.Equal(string.Empty, timer.ScannedCode);
        }

        [Fact]
        public void ABatchRemovedAfterConfirmingIsDeletedAndLeavesTheList()
        {
            var batch = new BatchIssueHistoryDTO { Id = Guid.NewGuid() };
            var screen = (IAPBatchIssueViewModel)Open<IIAPBatchIssueViewModel>("IAPBatchIssueView");
            // The batch is added straight to the list, so removal does not depend on any loading.
            screen.BatchIssuedList.Add(batch);
            // With no batch selected, removal cannot run.
            Assert.False(screen.RemoveBatchNumberCommand.CanExecute(null));
            screen.SelectedBatch = batch;

            screen.RemoveBatchNumberCommand.Execute(null);
            // Confirming sends the delete and takes the batch out of the list.
            _questions.Single().CallbackWithConfirmation(true);

            Assert.Equal(batch.Id, Sent<DeleteBatchIssueHistoryRequest>().Single().EntityId);
            Assert.Empty(screen.BatchIssuedList);
        }

        /// <summary>
        /// Registering linen for a soft pack: the suppliers load, and linen with its supplier chosen
        /// is handed back to the production screen with the supplier's name.
        /// </summary>
        [Fact]
        public void RegisteredLinenIsHandedBackWithTheSupplierChosenFromTheLoadedList()
        {
            // The only supplier loaded; the test checks its name is copied into the linen handed
            // back.
            var supplier = new ForeignKeyItem(Guid.NewGuid(), "Linen Services Ltd", true);
            StandInServer.SetAnswer<GetAllSupplierRequest>(new SupplierListResponse { Entities = new List<ForeignKeyItem> { supplier } });
            var handedBack = new List<LinenDTO>();
            // UpdateLinenEvent is how registered linen reaches the production screen, so its
            // payloads are captured here.
            _parts.Events.GetEvent<UpdateLinenEvent>().Subscribe(l => handedBack.Add(l));
            var screen = (RegisterLinenViewModel)Open<IRegisterLinenViewModel>("RegisterLinenView");

            Assert.Equal(new[] { supplier }, screen.SupplierList);
            screen.UniqueCode = "LIN7";
            screen.Description = "Drape";
            screen.FlagMessage = "Check hem";
            screen.SupplierId = supplier.Id;
            // The supplier is chosen by id; saving fills SupplierName from the loaded list.
            screen.SaveCommand.Execute(null);

            Assert.Equal("Linen Services Ltd", handedBack.Single().SupplierName);
            Assert.Equal("LIN7", handedBack.Single().UniqueCode);
        }

        /// <summary>
        /// A soft pack item's batch details (opened by the production screen with its current
        /// values): the supplier list loads, the chosen supplier's name goes into the batch, and
        /// saving hands the batch back to the production screen.
        /// </summary>
        [Fact]
        public void BatchDetailsListTheSuppliersAndHandBackTheBatchWithTheSuppliersName()
        {
            var supplier = new ForeignKeyItem(Guid.NewGuid(), "Sterile Supplies Ltd", true);
            StandInServer.SetAnswer<GetAllSupplierRequest>(new SupplierListResponse { Entities = new List<ForeignKeyItem> { supplier } });
            var handedBack = new List<SoftPackItemBatchDTO>();
            // BatchInfoUpdateEvent carries the saved batch back to the production screen.
            _parts.Events.GetEvent<BatchInfoUpdateEvent>().Subscribe(b => handedBack.Add(b));
            // The query mirrors how production opens this screen: supplier id, an empty expiry
            // date and batch number B7.
            var screen = (AddEditBatchInfoViewModel)Open<IAddEditBatchInfoViewModel>("AddEditBatchInfoView",
                "?SupplierId=" + supplier.Id + "&ExpiryDate=&BatchNumber=B7");

            Assert.Equal(new[] { supplier }, screen.SupplierList);
            // Saved without changes, so the handed-back batch holds the values from the query.
            screen.SaveCommand.Execute(null);

            Assert.Equal("Sterile Supplies Ltd", handedBack.Single().SupplierName);
            Assert.Equal("B7", handedBack.Single().BatchNumber);
        }

        [Fact]
        public void ABatchForUnknownStockIsRefusedAndOneForKnownStockAsksForAnOperator()
        {
            // Registered as a view so a navigation to the batch list has a target.
            var batches = _parts.AddView("IAPBatchIssueView");
            var screen = (IAPAddBatchToStockViewModel)Open<IIAPAddBatchToStockViewModel>("IAPAddBatchToStockView");
            Assert.Equal("Add Batch", screen.Title);
            screen.ScannedCode = "STK1";
            // No stock answer is set yet, and the screen treats the scan as unrecognised.
            screen.ValidateAndSaveCommand.Execute(null);
            Assert.Equal("The Stock item is not recognised", _notices.Single().Content);

            // From here on the stock scan returns a stock item, so validation passes.
            StandInServer.SetAnswer<GetStockByScanValueRequest>(new StockByScanValueResponse { Entity = new StockHeaderDTO { Id = Guid.NewGuid() } });
            screen.ScannedCode = "STK2";
            screen.BatchNumber = "B42";
            screen.ValidateAndSaveCommand.Execute(null);

            // Both codes were looked up, in the order scanned.
            Assert.Equal(new[] { "STK1", "STK2" }, Sent<GetStockByScanValueRequest>().Select(r => r.ScannedCode).ToArray());
            Assert.Equal(new[] { PermissionEnum.Write_Batch }, _scansAsked.Single().PermissionsRequired);
            // Nothing is saved, because the save waits on the operator scan asked for.
            Assert.Empty(Sent<SaveBatchIssueHistoryRequest>());
        }

        [Fact]
        public void SupplementariesAreListedAndTheSelectedOnesRemovedOnceConfirmed()
        {
            var first = new NvalneNixablePackHeaderDTO { Id = Guid.NewGuid(), Description = "Bowl" };
            StandInServer.SetAnswer<SearchProcessSupplementaryRequest>(new ProcessSupplementarySearchResponse { Entities = new List<NvalneNixablePackHeaderDTO> { first } });
            var screen = (IAPProcessSupplementariesViewModel)Open<IIAPProcessSupplementariesViewModel>("IAPProcessSupplementariesView");
            Assert.Same(first, screen.Results.Single());
            // The remove command cannot run while nothing is selected.
            Assert.False(screen.RemovePackCommand.CanExecute(null));

            screen.SelectedResult = first;
            // The list of selected rows is set as well as the single selected row; the question
            // names the selected row's description.
            screen.SetSelectedProcessSupplementaries(new[] { first });
            screen.RemovePackCommand.Execute(null);
            Assert.Equal("Are you sure you wish to remove the item 'Bowl'?", _questions.Single().Content);
            _questions.Single().CallbackWithConfirmation(true);

            // The removal request carries the ids of the selected rows.
            Assert.Equal(new[] { first.Id }, Sent<RemoveProcessedSupplementaryRequest>().Single().EntityIdList);
        }

        [Fact]
        public void AProcessedWorkOrderFetchesItsPacksLabelsAndSearchesAgain()
        {
            // A quantity of 3 that the processing request must carry unchanged.
            var order = new WorkOrderHeaderDTO { Id = Guid.NewGuid(), PackId = Guid.NewGuid(), Quantity = 3 };
            StandInServer.SetAnswer<SearchWorkOrderRequest>(new SearchWorkOrderResponse { Entities = new List<WorkOrderHeaderDTO> { order } });
            StandInServer.SetAnswer<ProcessWorkOrderRequest>(new WorkOrderResponse { IsSuccess = true, Entity = new WorkOrderDTO { PackId = order.PackId } });
            var screen = (ProcessWorkOrderViewModel)Open<IProcessWorkOrderViewModel>("ProcessWorkOrderView");
            Assert.Equal(WorkOrderStatusEnum.NotStarted, Sent<SearchWorkOrderRequest>().Single().EntityFilter.Status);
            // Processing cannot run until a work order is selected.
            Assert.False(screen.ProcessWorkOrderCommand.CanExecute(null));

            screen.SelectedResult = order;
            screen.ProcessWorkOrderCommand.Execute(null);

            var processed = Sent<ProcessWorkOrderRequest>().Single().Entity;
            Assert.Equal(order.Id, processed.Id);
            Assert.Equal(3, processed.Quantity);
            // After processing, the label data is fetched for the pack in the answer.
            Assert.Equal(order.PackId, Sent<GetMainLabelDataRequest>().Single().EntityId);
            // Two searches: one when the screen opened and one after processing, which refreshes
            // the list.
            Assert.Equal(2, Sent<SearchWorkOrderRequest>().Count);
        }
    }
}
