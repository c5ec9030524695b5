/*
 * Exercises the ViewManagement screens by composing them with ScreenKit into MainRegion and
 * PopupRegion and scripting StandInServer replies before they open. Covered are the active machine
 * boards, the chambers board and its add-items screen, cycle verify, reset and history, machine
 * notes, archived packs, decontaminations, non-conformances, item content headers and pack
 * versions. No user is signed in, so tests check that commands behind a permission report
 * CanExecute false. They also check that a save with valid input asks for an operator scan, read
 * through OperatorScans and ScannedFor, and sends no save request. Screens a command navigates to
 * are registered first with Parts.AddView and checked afterwards through what they were navigated
 * to.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Modules.InventoryManagement.Services;
using SyvaVan.Client.Modules.Printing.DataServices;
using SyvaVan.Client.Modules.Printing.Services;
using SyvaVan.Client.Modules.ViewManagement.CustomValidation;
using SyvaVan.Client.Modules.ViewManagement.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Autoclave;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Requests.Logistics;
using SyvaVan.Common.Requests.StorageCabinet;
using SyvaVan.Common.Requests.Washer;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common.Responses.Washer;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Washer;
using SyvaVan.Tests.Transfer;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.ViewManagement
{
    /// <summary>
    /// The shared management screens of ViewManagement through their view models, composed by MEF
    /// with the real services and the server stand-in. Nobody is signed in, so every action behind
    /// a permission stays refused and every save stops at the operator scan it asks for.
    /// </summary>
    public sealed class ViewManagementTests : IDisposable
    {
        private readonly ScreenKit _kit;

        public ViewManagementTests()
        {
            // xUnit builds a new instance for each test, so each test composes its own kit from
            // these parts, including validators and the print, lookup and barcode services, with
            // two region names.
            _kit = new ScreenKit(new[]
            {
                typeof(ActiveWashersViewModel), typeof(ActiveAutoclavesViewModel), typeof(ActiveStorageCabinetsViewModel),
                typeof(ActiveVehiclesViewModel), typeof(ActiveWasherCartViewModel), typeof(ActiveAutoclaveTrolleyViewModel),
                typeof(ActiveChambersViewModel), typeof(ActiveChambersAddItemViewModel), typeof(PackAlertService), typeof(WasherCycleManagementViewModel), typeof(AutoclaveCycleManagementViewModel),
                typeof(WasherCycleResetManagementViewModel), typeof(AutoclaveCycleResetManagementViewModel),
                typeof(WasherCycleHistoryManagementViewModel), typeof(WasherAdditionalNoteHistoryAddEditViewModel), typeof(AutoclaveAdditionalNoteHistoryAddEditViewModel),
                typeof(WasherNoteManagementViewModel), typeof(WasherNoteAddEditViewModel), typeof(WasherNoteTextValidator),
                typeof(WasherFailureNoteManagementViewModel), typeof(WasherFailureNoteAddEditViewModel), typeof(WasherFailureNoteTextValidator),
                typeof(ArchivedPackManagementViewModel), typeof(DecontaminationManagementViewModel),
                typeof(NonConformanceActionManagementViewModel), typeof(NonConformanceCommentHistoryViewModel),
                typeof(PackItemHeaderManagementViewModel), typeof(PackItemHeaderAddEditViewModel), typeof(VersionManagementViewModel),
                typeof(WasherCycleEditViewModel), typeof(WasherCycleResetEditViewModel),
                typeof(SyvaVan.Client.Modules.SettingsManagement.CustomValidation.WasherNameValidator),
                typeof(SyvaVan.Client.Modules.SettingsManagement.CustomValidation.WasherExternalNameValidator),
                typeof(MachineContentsByCycleViewModel), typeof(ArchivedPackFilterViewModel), typeof(SyncLookupsDataService),
                typeof(SyvaVan.Client.Modules.ViewManagement.Services.PackItemTypeService),
                typeof(SyvaVan.Client.Modules.ViewManagement.Services.ViewManagementPrintService), typeof(InventoryPrintService),
                typeof(LookupsDataService), typeof(DirectPrintService), typeof(LocalReportDataService), typeof(EmbeddedPrintService),
                typeof(EmbeddedPrintDisplayService), typeof(BarcodeService)
            }, "MainRegion", "PopupRegion");
        }

        public void Dispose()
        {
            // Called by xUnit after each test; disposal of what the kit composed is left to
            // ScreenKit.Dispose.
            _kit.Dispose();
        }

        private T Open<T>(string viewName, string query = "")
        {
            // List screens here open in MainRegion. Popups are opened by calling _kit.Open with
            // PopupRegion directly.
            return _kit.Open<T>("MainRegion", viewName, null, query);
        }

        [Fact]
        public void EachActiveMachineBoardAsksForTheSitesMachinesAndShowsTheFirstWithItsContents()
        {
            var washer = new ActiveWasherDTO
            {
                Id = Guid.NewGuid(), Name = "W1",
                Packs = new List<ActiveMachinePackDTO> { new ActiveMachinePackDTO() },
                WasherCarts = new List<WasherCartTrackingDTO>(), WasherChambers = new List<WasherChamberDTO>()
            };
            // The washer carries one pack, so when the board selects it as the first result, Packs
            // holds exactly that one entry.
            StandInServer.SetAnswer<ActiveWashersRequest>(new ActiveWashersResponse { Entities = new List<ActiveWasherDTO> { washer } });

            var washers = (ActiveWashersViewModel)Open<IActiveWashersViewModel>("ActiveWashersView");

            // The board limits its request to the authorization's DefaultSiteLocationId.
            Assert.Equal(_kit.Parts.Authorization.DefaultSiteLocationId, ScreenKit.Sent<ActiveWashersRequest>().Single().EntityFilter.SiteLocationId);
            Assert.Same(washer, washers.SelectedResult);
            Assert.Single(washers.Packs);
            Assert.Empty(_kit.Notices);

            // The other boards send their own request; with none active the user is told so.
            Open<IActiveAutoclavesViewModel>("ActiveAutoclavesView");
            // Each board sends its own request on opening; the asserts below count one of each.
            Open<IActiveStorageCabinetsViewModel>("ActiveStorageCabinetsView");
            Open<IActiveVehiclesViewModel>("ActiveVehiclesView");
            Open<IActiveWasherCartViewModel>("ActiveWasherCartView");
            Open<IActiveAutoclaveTrolleyViewModel>("ActiveAutoclaveTrolleyView");
            Assert.Single(ScreenKit.Sent<ActiveAutoclavesRequest>());
            Assert.Single(ScreenKit.Sent<ActiveStorageCabinetsRequest>());
            // The vehicles board leaves TransferPointId null, so its request is not limited to a
            // transfer point.
            Assert.Null(ScreenKit.Sent<ActiveVehiclesRequest>().Single().EntityFilter.TransferPointId);
            Assert.Single(ScreenKit.Sent<GetActiveWasherCartRequest>());
            Assert.Single(ScreenKit.Sent<GetActiveAutoclaveTrolleyRequest>());
            // No autoclave answer is scripted, and the autoclave board raises a notice with this
            // text, whereas the washer board with one washer raised none.
            Assert.Contains("There are currently no active autoclaves.", _kit.Notices.Select(n => n.Content));
        }
        [Fact]
        public void TheChambersBoardListsTheSitesTunnelWashersAndRefusesQueueActionsWithoutAnOperator()
        {
            var chamber = new WasherChamberDTO { WasherId = Guid.NewGuid(), ChamberNumber = 2, Type = WasherChamberTypeEnum.Garment, Packs = new List<ActiveMachinePackDTO> { new ActiveMachinePackDTO() } };
            // IsTunnel is set and the washer's only chamber shares its Id through WasherId. The
            // board asks with IsTunnel set and lists the chambers of the washers it gets back.
            var washer = new ActiveWasherDTO { Id = chamber.WasherId, IsTunnel = true, Packs = new List<ActiveMachinePackDTO>(), WasherCarts = new List<WasherCartTrackingDTO>(), WasherChambers = new List<WasherChamberDTO> { chamber } };
            StandInServer.SetAnswer<ActiveWashersRequest>(new ActiveWashersResponse { Entities = new List<ActiveWasherDTO> { washer } });

            var board = (ActiveChambersViewModel)Open<IActiveChambersViewModel>("ActiveChambersView");
            // Selecting the chamber fills Packs with that chamber's one pack, while the three
            // queue commands stay refused without an operator.
            board.SelectedChamber = board.Chambers.Single();

            Assert.True(ScreenKit.Sent<ActiveWashersRequest>().Single().EntityFilter.IsTunnel);
            Assert.Single(board.Packs);
            Assert.False(board.AddItemsCommand.CanExecute(null));
            Assert.False(board.CancelQueueCommand.CanExecute(null));
            Assert.False(board.FailChamberCommand.CanExecute(null));
        }

        /// <summary>
        /// Add Items is opened (behind its permission) with the washer's id and the chamber's
        /// number only: the washer is locked and its load fetched for that chamber. Past the load
        /// the screen writes its WPF quantity colour, which Mono cannot load, so the opening is
        /// followed up to there.
        /// </summary>
        [Fact]
        public void AddItemsToAChamberLocksTheWasherAndLoadsThatChamber()
        {
            var washerId = Guid.NewGuid();
            StandInServer.SetAnswer<LockWasherRequest>(new LockUnlockResponse { IsSuccess = true });
            StandInServer.SetAnswer<GetWasherLoadRequest>(new WasherLoadResponse { Entity = new WasherLoadDTO { Packs = new List<PackTrackingWasherDTO>() } });
            // The screen is taken straight from Parts and OnNavigatedTo is called by hand with a
            // null navigation service, so only its opening logic runs.
            var screen = (INavigationAware)_kit.Parts.Get<IActiveChambersAddItemViewModel>();

            // The query carries the washer as id and the chamber as ChamberNumber.
            // Record.Exception keeps the expected failure from ending the test before the requests
            // are checked.
            var opening = Record.Exception(() => screen.OnNavigatedTo(new NavigationContext(null, new Uri("ActiveChambersAddItemView?id=" + washerId + "&ChamberNumber=2", UriKind.Relative))));

            // This exception shows the opening got past both the lock request and the load request
            // before failing.
            Assert.IsType<System.IO.FileNotFoundException>(opening);
            Assert.Equal(washerId, ScreenKit.Sent<LockWasherRequest>().Single().WasherId);
            // The ChamberNumber from the query reaches the load request as ChamberNumberOverride.
            Assert.Equal(2, ScreenKit.Sent<GetWasherLoadRequest>().Single().ChamberNumberOverride);
        }

        /// <summary>
        /// The screen is put in the region without being shown: leaving a shown one writes the WPF
        /// quantity colour, which Mono cannot load.
        /// </summary>
        [Fact]
        public void AddItemsOnAWasherLockedElsewhereGoesBackAndTellsTheServersReason()
        {
            // A refused lock with a reason: the screen is expected to go back, show that reason
            // and skip the load.
            StandInServer.SetAnswer<LockWasherRequest>(new LockUnlockResponse { IsSuccess = false, FailureReason = "Locked by WS2" });
            var region = _kit.Parts.Regions.Regions["MainRegion"];
            var screen = (INavigationAware)_kit.Parts.Get<IActiveChambersAddItemViewModel>();
            // Added to the region so there is a view to leave; Views being empty afterwards shows
            // the screen was removed.
            region.Add(screen);

            // This time the region's real navigation service is passed, so going back can act on
            // that region.
            var opening = Record.Exception(() => screen.OnNavigatedTo(new NavigationContext(region.NavigationService, new Uri("ActiveChambersAddItemView?id=" + Guid.NewGuid() + "&ChamberNumber=2", UriKind.Relative))));

            Assert.Null(opening);
            Assert.Empty(region.Views);
            var notice = _kit.Notices.Single();
            Assert.Equal("Washer Already Locked", notice.Title);
            Assert.Equal("Locked by WS2", notice.Content);
            Assert.Empty(ScreenKit.Sent<GetWasherLoadRequest>());
        }

        /// <summary>
        /// The screen is not shown (see above); its instrument limit counts every pack of each row
        /// already added.
        /// </summary>
        [Fact]
        public void TheInstrumentLimitOfAChamberCountsEveryPackOfItsRows()
        {
            var screen = (ActiveChambersAddItemViewModel)_kit.Parts.Get<IActiveChambersAddItemViewModel>();
            // Two rows of 3 packs with 5 instruments each make 3 × 5 × 2 = 30 instruments already
            // in the load.
            var items = new ObservableCollection<ItemViewModel>
            {
                new ItemViewModel(new PackTrackingWasherDTO { Quantity = 3, QtyOfInstruments = 5 }, false, true),
                new ItemViewModel(new PackTrackingWasherDTO { Quantity = 3, QtyOfInstruments = 5 }, false, true)
            };
            // _items and IsOverMaximumLoad are private, so reflection is used both to set the rows
            // and to call the check.
            typeof(ActiveChambersAddItemViewModel).GetField("_items", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(screen, items);
            var isOverMaximumLoad = typeof(ActiveChambersAddItemViewModel).GetMethod("IsOverMaximumLoad", BindingFlags.Instance | BindingFlags.NonPublic);

            screen.Model = new WasherLoadDTO { MaxStockItems = 34 };
            // Read as 1 more pack of 5 instruments, the load becomes 30 + 5 = 35. That is over a
            // limit of 34 but not over a limit of 35, so reaching the limit exactly is allowed.
            Assert.True((bool)isOverMaximumLoad.Invoke(screen, new object[] { 1, 5L }));
            screen.Model = new WasherLoadDTO { MaxStockItems = 35 };
            Assert.False((bool)isOverMaximumLoad.Invoke(screen, new object[] { 1, 5L }));
        }

        [Fact]
        public void TheCycleScreensSearchTheMachinesAndOfferNoVerifyOrResetWithoutAnOperator()
        {
            var washer = new WasherHeaderDTO { Id = Guid.NewGuid(), IsActive = true, Status = TrackedEntityStatusEnum.Active };
            StandInServer.SetAnswer<SearchWasherRequest>(new WasherSearchResponse { Entities = new List<WasherHeaderDTO> { washer } });

            // Each of the four screens searches on opening: the washer verify and reset screens
            // give two washer searches, and the autoclave ones give two autoclave searches.
            var verify = Open<IWasherCycleManagementViewModel>("WasherCycleManagementView");
            var reset = Open<IWasherCycleResetManagementViewModel>("WasherCycleResetManagementView");
            Open<IAutoclaveCycleManagementViewModel>("AutoclaveCycleManagementView");
            Open<IAutoclaveCycleResetManagementViewModel>("AutoclaveCycleResetManagementView");
            // The active washer is selected on both screens so that the refusals below are checked
            // with a selection in place.
            verify.SetSelectedResults(new[] { washer });
            reset.SetSelectedResults(new[] { washer });

            Assert.Equal(2, ScreenKit.Sent<SearchWasherRequest>().Length);
            Assert.Equal(2, ScreenKit.Sent<SearchAutoclaveRequest>().Length);
            Assert.False(((WasherCycleManagementViewModel)verify).VerifyCycleCommand.CanExecute(null));
            Assert.False(((WasherCycleResetManagementViewModel)reset).ResetCycleCommand.CanExecute(null));
        }

        [Fact]
        public void TheCycleHistoryListsTheLastWeeksCyclesThenTheNotesOfTheOneChosenAndItsContents()
        {
            var cycle = new MachineCycleHistoryDTO { Id = Guid.NewGuid() };
            var note = new MachineCycleNotesHistoryDTO { Id = Guid.NewGuid(), PackQuantity = 3 };
            StandInServer.SetAnswer<GetAllMachineCyclesRequest>(new MachineCyclesResponse { MachineCycleList = new List<MachineCycleHistoryDTO> { cycle } });
            StandInServer.SetAnswer<SearchMachineCycleNotesRequest>(new MachineCycleNoteSearchResponse { Entities = new List<MachineCycleNotesHistoryDTO> { note } });
            StandInServer.SetAnswer<GetMachineContentsHistoryRequest>(new MachineContentsHistoryResponse { Entities = new List<PackMachineContentDTO> { new PackMachineContentDTO() } });
            // The contents screen is registered first so ViewContentsCommand has a view to
            // navigate to; its Packs is checked at the end.
            var contents = (MachineContentsByCycleViewModel)_kit.Parts.AddView("MachineContentsByCycleView", _kit.Parts.Get<IMachineContentsByCycleViewModel>());

            var history = (WasherCycleHistoryManagementViewModel)Open<IWasherCycleHistoryManagementViewModel>("WasherCycleHistoryManagementView");
            var asked = ScreenKit.Sent<GetAllMachineCyclesRequest>().Single().EntityFilter;
            // The opening request spans exactly seven days from FromDate to ToDate.
            Assert.Equal(7, (asked.ToDate.Value - asked.FromDate.Value).TotalDays);
            // No notes are asked for until a washer is chosen.
            Assert.Empty(ScreenKit.Sent<SearchMachineCycleNotesRequest>());

            // Choosing the only entry in Washers searches the notes with the answered cycle's Id
            // as TrackingId.
            history.SelectedWasher = history.Washers.Single();
            Assert.Equal(cycle.Id, ScreenKit.Sent<SearchMachineCycleNotesRequest>().Single().EntityFilter.TrackingId);
            history.SelectedResult = note;
            // Contents are asked for with the note's Id as ParentHistoryId, and the one
            // PackMachineContentDTO answered ends up in the contents screen's Packs.
            history.ViewContentsCommand.Execute(null);

            Assert.Equal(note.Id, ScreenKit.Sent<GetMachineContentsHistoryRequest>().Single().ParentHistoryId);
            Assert.Single(contents.Packs);
            // Adding notes and viewing images stay refused with nobody signed in.
            Assert.False(history.AddAdditionalNotesCommand.CanExecute(null));
            Assert.False(history.ViewImageCommand.CanExecute(null));
        }

        [Fact]
        public void AnAdditionalCycleNoteOffersTheMachinesNotesAndItsSaveAwaitsTheOperatorScan()
        {
            var row = new MachineCycleNotesHistoryDTO { Id = Guid.NewGuid() };
            StandInServer.SetAnswer<GetAllMachineNotesByTypeRequest>(new MachineNoteListResponse { Entities = new List<ForeignKeyItem>() });
            // The row goes in as Open's third argument; with IsNoteEdit left false, the popup
            // opens titled Add Note.
            var note = (WasherAdditionalNoteHistoryAddEditViewModel)_kit.Open<IWasherAdditionalNoteHistoryAddEditViewModel>("PopupRegion", "WasherAdditionalNoteHistoryAddEditView", row);

            // The washer popup asks only for notes of type WasherNote.
            Assert.Equal(MachineNoteTypeEnum.WasherNote, ScreenKit.Sent<GetAllMachineNotesByTypeRequest>().Single().MachineNoteType);
            Assert.Equal("Add Note", note.Title);

            // Neither a note picked nor a one-time note written: nothing is asked.
            note.SaveCommand.Execute(null);
            Assert.Empty(_kit.OperatorScans);

            // A one-time note with text passes validation. The save then asks for an
            // InstrumentTypeAdd scan, and since no operator answers, no
            // AdditionalMachineNoteRequest goes out.
            note.IsOneTimeNote = true;
            note.AdditionalNoteDescription = "Door seal worn";
            note.SaveCommand.Execute(null);
            Assert.Equal(new[] { PermissionEnum.InstrumentTypeAdd }, _kit.ScannedFor());
            Assert.Empty(ScreenKit.Sent<AdditionalMachineNoteRequest>());

            // Editing an autoclave cycle's note offers the autoclave notes and edits its text.
            var edited = new MachineCycleNotesHistoryDTO { Id = Guid.NewGuid(), IsNoteEdit = true, NoteDescription = "Late start" };
            // With IsNoteEdit set, the popup opens as a one-time note showing the row's existing
            // NoteDescription.
            var autoclaveNote = (AutoclaveAdditionalNoteHistoryAddEditViewModel)_kit.Open<IAutoclaveAdditionalNoteHistoryAddEditViewModel>("PopupRegion", "AutoclaveAdditionalNoteHistoryAddEditView", edited);
            Assert.Equal(MachineNoteTypeEnum.AutoclaveNote, ScreenKit.Sent<GetAllMachineNotesByTypeRequest>().Last().MachineNoteType);
            Assert.Equal("Edit Note", autoclaveNote.Title);
            Assert.True(autoclaveNote.IsOneTimeNote);
            Assert.Equal("Late start", autoclaveNote.AdditionalNoteDescription);
        }

        [Fact]
        public void TheWasherNoteListsSearchTheirOwnNoteTypeAndOfferNoChangesWithoutAnOperator()
        {
            var notes = (WasherNoteManagementViewModel)Open<IWasherNoteManagementViewModel>("WasherNoteManagementView");
            var failures = (WasherFailureNoteManagementViewModel)Open<IWasherFailureNoteManagementViewModel>("WasherFailureNoteManagementView");

            // The two lists search in the order they were opened, each with its own note type.
            Assert.Equal(new[] { MachineNoteTypeEnum.Washer, MachineNoteTypeEnum.WasherFailureNote },
                ScreenKit.Sent<SearchMachineNoteRequest>().Select(r => r.EntityFilter.MachineNoteType).ToArray());
            // Without the site restriction setting, SiteLocationId stays null; a later test turns
            // the setting on.
            Assert.Null(ScreenKit.Sent<SearchMachineNoteRequest>().First().EntityFilter.SiteLocationId);
            Assert.False(notes.AddCommand.CanExecute(null));
            Assert.False(failures.AddCommand.CanExecute(null));
        }

        [Fact]
        public void ANewWasherNoteNeedsItsTextBeforeItsSaveAwaitsTheOperatorScan()
        {
            var note = (WasherNoteAddEditViewModel)_kit.Open<IWasherNoteAddEditViewModel>("PopupRegion", "WasherNoteAddEditView");
            Assert.Equal("Add Washer Note", note.Title);

            // With the description empty, validation stops the save before any scan is asked for.
            note.SaveCommand.Execute(null);
            Assert.Empty(_kit.OperatorScans);

            note.Description = "Rinse arm cleared";
            note.SaveCommand.Execute(null);
            // The save asks for an AllowAddWasherNotes scan, and the save request waits on that
            // scan.
            Assert.Equal(new[] { PermissionEnum.AllowAddWasherNotes }, _kit.ScannedFor());
            Assert.Empty(ScreenKit.Sent<SaveMachineNoteRequest>());
        }

        [Fact]
        public void AnExistingWasherNoteIsLoadedForEditing()
        {
            var id = Guid.NewGuid();
            StandInServer.SetAnswer<GetMachineNoteRequest>(new MachineNoteResponse { Entity = new MachineNoteFullDTO { Id = id, Description = "Seal", IsActive = true } });

            // An id in the query turns the popup into an editor: it fetches the note by that id
            // and shows its description.
            var note = (WasherNoteAddEditViewModel)_kit.Open<IWasherNoteAddEditViewModel>("PopupRegion", "WasherNoteAddEditView", null, "?id=" + id);

            Assert.Equal(id, ScreenKit.Sent<GetMachineNoteRequest>().Single().EntityId);
            Assert.Equal("Seal", note.Description);
            Assert.Equal("Edit Washer Note", note.Title);
        }

        [Fact]
        public void ArchivedPacksAreSearchedByQuickFindAndTheFilterGetsTheScreensFilter()
        {
            var pack = new PackHeaderDTO { Id = Guid.NewGuid() };
            StandInServer.SetAnswer<SearchPackRequest>(new PackSearchResponse { Entities = new List<PackHeaderDTO> { pack } });
            StandInServer.SetAnswer<GetPackRequest>(new PackResponse { Entity = new PackFullDTO { Items = new List<PackItemDTO> { new PackItemDTO() } } });
            // The archive opens without searching; nothing is sent until a quick find runs.
            var archive = (ArchivedPackManagementViewModel)Open<IArchivedPackManagementViewModel>("ArchivedPackManagementView");
            Assert.Empty(ScreenKit.Sent<SearchPackRequest>());

            archive.QuickFindFilter = "TRAY1";
            archive.QuickFindFilterCommand.Execute(null);
            var sent = ScreenKit.Sent<SearchPackRequest>().Single().EntityFilter;
            Assert.True(sent.GetArchivedPacksOnly);
            Assert.Equal("TRAY1", sent.QuickFind);
            // The quick find asks only for Product loans; a later test shows LoanKit when the
            // archive is opened from the loan kits.
            Assert.Equal(new[] { LoanTypeEnum.Product }, sent.LoanPackTypes.ToArray());

            archive.SelectedResult = pack;
            // With the pack selected, PackItems holds the one item from the answered PackFullDTO.
            archive.SetSelectedResults(new[] { pack });
            Assert.Single(archive.PackItems);
            Assert.False(archive.ActivateCommand.CanExecute(null));

            // Registered before FilterCommand so the popup region has a filter view to navigate
            // to; the archive's own Filter becomes that region's Context.
            var filter = _kit.Parts.AddView("ArchivedPackFilterView");
            archive.FilterCommand.Execute(null);
            Assert.Single(filter.NavigatedTo);
            Assert.Same(archive.Filter, _kit.Parts.Regions.Regions["PopupRegion"].Context);
            // The quick find text is not carried into the Filter handed over, so its QuickFind is
            // empty.
            Assert.Equal(string.Empty, archive.Filter.QuickFind);
        }

        [Fact]
        public void DecontaminationsAreSearchedAndTheirCertificatesNeedAnOperator()
        {
            var decon = new DecontaminationHeaderDTO { Id = Guid.NewGuid() };
            StandInServer.SetAnswer<SearchDecontaminationRequest>(new DecontaminationSearchResponse { Entities = new List<DecontaminationHeaderDTO> { decon } });

            var screen = (DecontaminationManagementViewModel)Open<IDecontaminationManagementViewModel>("DecontaminationManagementView");
            screen.SetSelectedResults(new[] { decon });

            Assert.Single(ScreenKit.Sent<SearchDecontaminationRequest>());
            // Viewing and reprinting certificates stay refused with nobody signed in.
            Assert.False(screen.DeconViewCommand.CanExecute(null));
            Assert.False(screen.DeconReprintCommand.CanExecute(null));
            var filter = _kit.Parts.AddView("DecontaminationFilterView");
            screen.FilterCommand.Execute(null);
            // The filter view reaches the screen's own Filter through its navigation service's
            // region Context.
            Assert.Same(screen.Filter, filter.NavigatedTo.Single().NavigationService.Region.Context);
        }

        [Fact]
        public void TheNonConformanceListSearchesTheSiteAndOpensACommentHistoryOrItsFiles()
        {
            var record = new NonConformancePackHeaderDTO { Id = Guid.NewGuid(), IsActive = true, HasDocument = true };
            StandInServer.SetAnswer<SearchNonConformancePackRequest>(new NonConformancePackSearchResponse { Entities = new List<NonConformancePackHeaderDTO> { record } });
            var history = _kit.Parts.AddView("NonConformanceCommentHistoryView");
            var files = _kit.Parts.AddView("NonConformanceMediaView");

            var list = (NonConformanceActionManagementViewModel)Open<INonConformanceActionManagementViewModel>("NonConformanceActionManagementView");
            var sent = ScreenKit.Sent<SearchNonConformancePackRequest>().Single().EntityFilter;
            // The search is limited to the authorization's default site.
            Assert.Equal(_kit.Parts.Authorization.DefaultSiteLocationId, sent.SiteLocationId);
            Assert.Equal(FilterExclusionTypeEnum.Both, sent.AdHocFilterType);

            list.SelectedResult = record;
            list.SetSelectedResults(new[] { record });
            // Both commands navigate to the views registered above, passing the record's Id as the
            // id parameter.
            list.CommentHistoryCommand.Execute(null);
            list.ViewFilesCommand.Execute(null);

            Assert.Equal(record.Id.ToString(), history.NavigatedTo.Single().Parameters["id"]);
            Assert.Equal(record.Id.ToString(), files.NavigatedTo.Single().Parameters["id"]);
            // Editing, signing off and reinstating stay refused with nobody signed in.
            Assert.False(list.EditCommand.CanExecute(null));
            Assert.False(list.SignOffCommand.CanExecute(null));
            Assert.False(list.ReinstateCommand.CanExecute(null));
        }

        [Fact]
        public void ARecordsCommentHistoryIsSearchedByTheRecordItWasOpenedFor()
        {
            var id = Guid.NewGuid();
            StandInServer.SetAnswer<SearchNonConformancePackCommentRequest>(new NonConformancePackCommentSearchResponse
            {
                Entities = new List<NonConformanceCommentHistoryDTO> { new NonConformanceCommentHistoryDTO { NCUniqueCode = "NC7", PackDescription = "Hip tray" } }
            });

            // Opened with the record id in the query; the comment search filters by that id, and
            // the answered comment's code and pack description fill the header fields.
            var history = (NonConformanceCommentHistoryViewModel)_kit.Open<INonConformanceCommentHistoryViewModel>("PopupRegion", "NonConformanceCommentHistoryView", null, "?id=" + id);

            Assert.Equal(id, ScreenKit.Sent<SearchNonConformancePackCommentRequest>().Single().EntityFilter.PackNonConformanceId);
            Assert.Equal("NC7", history.NonConformanceReference);
            Assert.Equal("Hip tray", history.PackDescription);
        }

        [Fact]
        public void PackItemHeadersAreSearchedAndNeedAnOperatorToChange()
        {
            var header = new PackItemHeaderHeaderDTO { Id = Guid.NewGuid(), IsActive = true };
            StandInServer.SetAnswer<SearchPackItemHeaderUsedRequest>(new SearchPackItemHeaderUsedResponse { Entities = new List<PackItemHeaderHeaderDTO> { header } });

            var headers = (PackItemHeaderManagementViewModel)Open<IPackItemHeaderManagementViewModel>("PackItemHeaderManagementView");
            // Selecting the active header still leaves Add and Edit refused without an operator.
            headers.SetSelectedResults(new[] { header });

            Assert.Single(ScreenKit.Sent<SearchPackItemHeaderUsedRequest>());
            Assert.False(headers.AddCommand.CanExecute(null));
            Assert.False(headers.EditCommand.CanExecute(null));
            var filter = _kit.Parts.AddView("PackItemHeaderManagementFilterView");
            headers.FilterCommand.Execute(null);
            // As with decontaminations, the filter view receives the screen's own Filter as its
            // region Context.
            Assert.Same(headers.Filter, filter.NavigatedTo.Single().NavigationService.Region.Context);
        }

        [Fact]
        public void APacksVersionsAreListedAndAnOldChecklistReprintedToTheScreen()
        {
            var packId = Guid.NewGuid();
            var version = new PackVersionDTO { Id = Guid.NewGuid() };
            StandInServer.SetAnswer<SearchPackVersionsRequest>(new SearchPackVersionResponse { Entities = new List<PackVersionDTO> { version } });
            // The label asks for three checklists; displaying it on screen brings that down to
            // one.
            var label = new MainLabelDataSourceDTO { PrintOption = new MainLabelPrintOptionDTO { NoOfCheckLists = 3 } };
            // With IsSuccess false, nothing is displayed even though an entity is attached.
            StandInServer.SetAnswer<GetMainLabelByPackDetailRequest>(new MainLabelDataResponse { Entity = label, IsSuccess = false });
            var display = _kit.Parts.AddView("DisplayChecklistView");
            var report = _kit.Parts.AddView("PackVersionHistoryReportView");

            var versions = (VersionManagementViewModel)_kit.Open<IVersionManagementViewModel>("PopupRegion", "VersionManagementView", null, "?id=" + packId);
            // The version search uses the pack id taken from the query.
            Assert.Equal(packId, ScreenKit.Sent<SearchPackVersionsRequest>().Single().EntityFilter.Id);

            versions.SelectedResult = version;
            versions.PrintChecklistCommand.Execute(null);
            // The label data is requested with the selected version's Id.
            Assert.Equal(version.Id, ScreenKit.Sent<GetMainLabelByPackDetailRequest>().Single().EntityId);
            Assert.Empty(display.NavigatedTo);

            // Once the server finds the label data, the checklist is shown, a single copy.
            StandInServer.SetAnswer<GetMainLabelByPackDetailRequest>(new MainLabelDataResponse { Entity = label, IsSuccess = true });
            versions.PrintChecklistCommand.Execute(null);
            Assert.Single(display.NavigatedTo);
            // The count of 1 is written into the same PrintOption object that was answered, which
            // is why the test can read it from label.
            Assert.Equal(1, label.PrintOption.NoOfCheckLists);

            // The version report is opened with the pack id from the query, not with the selected
            // version's id.
            versions.VersionReportCommand.Execute(null);
            Assert.Equal(packId.ToString(), report.NavigatedTo.Single().Parameters["id"]);
        }
        [Fact]
        public void TheArchiveFilterHandsItsFilterBackAndTheArchiveIsSearchedWithIt()
        {
            // Every lookup the filter screen loads is answered with an empty list.
            StandInServer.SetAnswer<GetPackItemTypeLookupListRequest>(new LookupListResponse { Entities = new List<LookupHeaderDTO>() });
            StandInServer.SetAnswer<GetInstrumentPackItemTypeLookupListRequest>(new LookupListResponse { Entities = new List<LookupHeaderDTO>() });
            StandInServer.SetAnswer<GetLimitedUsePackItemTypeLookupListRequest>(new LookupListResponse { Entities = new List<LookupHeaderDTO>() });
            StandInServer.SetAnswer<GetImplantPackItemTypeLookupListRequest>(new LookupListResponse { Entities = new List<LookupHeaderDTO>() });
            StandInServer.SetAnswer<GetAllTransferPointRequest>(new TransferPointListResponse { Entities = new List<ForeignKeyItem>() });
            var archive = (ArchivedPackManagementViewModel)Open<IArchivedPackManagementViewModel>("ArchivedPackManagementView");
            var filter = (ArchivedPackFilterViewModel)_kit.Parts.AddView("ArchivedPackFilterView", _kit.Parts.Get<IArchivedPackFilterViewModel>());

            archive.FilterCommand.Execute(null);
            // The filter screen works on the archive's own Filter object, so what it edits is what
            // the archive sends.
            Assert.Same(archive.Filter, filter.Filter);
            Assert.False(filter.IsLimitedUseItem);
            filter.Filter.Description = "Hip";
            // Searching from the filter sends the archive search with the edited description,
            // marked HasFilterChanged and still limited to archived packs.
            filter.SearchCommand.Execute(null);

            var sent = ScreenKit.Sent<SearchPackRequest>().Single().EntityFilter;
            Assert.Equal("Hip", sent.Description);
            Assert.True(sent.HasFilterChanged);
            Assert.True(sent.GetArchivedPacksOnly);
        }

        [Fact]
        public void AnItemContentHeaderIsLoadedForEditingAndItsSaveAwaitsTheOperatorScan()
        {
            var id = Guid.NewGuid();
            StandInServer.SetAnswer<GetPackItemHeaderRequest>(new PackItemHeaderResponse { Entity = new LookupFullDTO { Id = id, Description = "Retractors", IsActive = true } });

            // The id in the query loads the header for editing, which sets the title and the
            // description.
            var header = (PackItemHeaderAddEditViewModel)_kit.Open<IPackItemHeaderAddEditViewModel>("PopupRegion", "PackItemHeaderAddEditView", null, "?id=" + id);
            Assert.Equal("Edit Item Content Header", header.Title);
            Assert.Equal("Retractors", header.Description);

            // A description past 250 characters is refused.
            header.Description = new string('x', 251);
            // 251 characters fails validation, so no scan is asked for.
            header.SaveCommand.Execute(null);
            Assert.Empty(_kit.OperatorScans);

            header.Description = "Retractors, large";
            header.SaveCommand.Execute(null);
            // The save asks for an EditPackItemHeader scan, and the site check request is not sent
            // while that scan is pending.
            Assert.Equal(new[] { PermissionEnum.EditPackItemHeader }, _kit.ScannedFor());
            Assert.Empty(ScreenKit.Sent<CheckHeaderIsOnlyUsedAtCurrentSiteRequest>());
        }
        [Fact]
        public void TheVerifyAndResetPopupsLoadTheWasherAndTheirSavesAwaitTheOperatorScan()
        {
            var id = Guid.NewGuid();
            StandInServer.SetAnswer<GetWasherRequest>(new WasherResponse { Entity = new WasherFullDTO { Id = id, Name = "W1", Cycle = 48213, IsActive = true } });

            // The washer is loaded by the id from the query.
            var verify = (WasherCycleEditViewModel)_kit.Open<IWasherCycleEditViewModel>("PopupRegion", "WasherCycleEditView", null, "?id=" + id);
            Assert.Equal("Verify Cycle", verify.Title);
            // The verify popup shows the washer's current cycle count.
            Assert.Equal(48213, verify.Cycle);
            verify.Cycle = 48214;
            // Saving the changed count asks for a CRUD_WASHER scan.
            verify.SaveCommand.Execute(null);
            Assert.Equal(new[] { PermissionEnum.CRUD_WASHER }, _kit.ScannedFor());

            // The reset keeps the old counter and starts again at one.
            StandInServer.SetAnswer<GetWasherRequest>(new WasherResponse { Entity = new WasherFullDTO { Id = id, Name = "W1", Cycle = 48213, IsActive = true } });
            var reset = (WasherCycleResetEditViewModel)_kit.Open<IWasherCycleResetEditViewModel>("PopupRegion", "WasherCycleResetEditView", null, "?id=" + id);
            Assert.Equal("Reset Washer Cycle", reset.Title);
            Assert.Equal(1, reset.Cycle);
            Assert.Equal(48213, reset.Model.OriginalCycleNumber);
            reset.SaveCommand.Execute(null);
            // The scan list is read after both saves and holds CRUD_WASHER then WasherCycleReset;
            // no SaveWasherRequest went out from either save.
            Assert.Equal(new[] { PermissionEnum.CRUD_WASHER, PermissionEnum.WasherCycleReset }, _kit.ScannedFor());
            Assert.Empty(ScreenKit.Sent<SaveWasherRequest>());
        }
        [Fact]
        public void WithWashersRestrictedToSitesTheWasherNotesAreThoseOfTheUsersSite()
        {
            // Turning on EnableWasherRestrictToSite makes the note search carry the default site
            // instead of null.
            _kit.Settings(system: new Dictionary<SystemSettingEnum, string> { { SystemSettingEnum.EnableWasherRestrictToSite, "True" } });

            Open<IWasherNoteManagementViewModel>("WasherNoteManagementView");

            Assert.Equal(_kit.Parts.Authorization.DefaultSiteLocationId, ScreenKit.Sent<SearchMachineNoteRequest>().Single().EntityFilter.SiteLocationId);
        }

        [Fact]
        public void OpenedForOnePackTheArchiveSearchesThatPackUntilAQuickFindWidensIt()
        {
            var packDetail = Guid.NewGuid();

            // Opening with an id searches that pack detail straight away.
            var archive = (ArchivedPackManagementViewModel)Open<IArchivedPackManagementViewModel>("ArchivedPackManagementView", "?id=" + packDetail);
            Assert.Equal(new[] { packDetail }, ScreenKit.Sent<SearchPackRequest>().Single().EntityFilter.PackDetailIds.ToArray());

            // A quick find clears PackDetailIds, so the search is no longer limited to the one
            // pack.
            archive.QuickFindFilterCommand.Execute(null);
            Assert.Null(ScreenKit.Sent<SearchPackRequest>().Last().EntityFilter.PackDetailIds);
        }

        [Fact]
        public void OpenedFromTheLoanKitsForOnePackTheArchiveSearchesTheLoanKits()
        {
            // FromFunction=LoanKit in the query sets IsLoanKitView, and the search then asks for
            // LoanKit packs instead of Product ones.
            var archive = (ArchivedPackManagementViewModel)Open<IArchivedPackManagementViewModel>("ArchivedPackManagementView", "?id=" + Guid.NewGuid() + "&FromFunction=LoanKit");

            Assert.True(archive.IsLoanKitView);
            Assert.Equal(new[] { LoanTypeEnum.LoanKit }, ScreenKit.Sent<SearchPackRequest>().Single().EntityFilter.LoanPackTypes.ToArray());
        }
    }
}
