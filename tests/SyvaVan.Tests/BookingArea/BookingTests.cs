/*
 * Drives the booking module's view models through a ScreenKit that composes the listed types with
 * the regions MainRegion and PopupRegion, and answers each request type with a response set
 * beforehand through StandInServer.SetAnswer. Each test sets the answers it needs and opens a
 * screen by navigating a region. It then executes commands or publishes events on the kit's event
 * aggregator and asserts on what the kit recorded: requests sent (ScreenKit.Sent), permissions an
 * operator scan was asked for (ScannedFor), notices, confirmations and navigations. Screens send
 * requests while opening, as the asserts right after each Open show, so answers are set first. An
 * operator scan's callback runs only when a test calls it, so tests that stop at the scan see
 * nothing saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Prism.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Modules.Booking.CustomValidation;
using SyvaVan.Client.Modules.Booking.Services;
using SyvaVan.Client.Modules.Booking.ViewModels;
using SyvaVan.Client.Modules.CrossModule.ViewModels;
using SyvaVan.Client.Modules.Printing.DataServices;
using SyvaVan.Client.Modules.Printing.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Bookings;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.Bookings;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Bookings;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Tests.Transfer;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.BookingArea
{
    /// <summary>
    /// The booking module's screens through their view models, composed by MEF with the real
    /// services and the server stand-in: the bookings grid and its shortcuts, one booking's details,
    /// its preferences and clusters, the pick list, manual appointments and history.
    /// </summary>
    public sealed class BookingTests : IDisposable
    {
        /// <summary>
        /// One kit per test: xUnit builds a new instance of this class for each test and calls
        /// Dispose after it, so composed parts and recorded requests never carry over between
        /// tests.
        /// </summary>
        private readonly ScreenKit _kit;

        /// <summary>
        /// Composes every view model and service the tests open, then answers the lookup requests
        /// that screens send while opening. Tests that need rows in a list set their own answer
        /// afterwards, which replaces the empty one.
        /// </summary>
        public BookingTests()
        {
            // The two names given here are the only regions the tests navigate: grids open in
            // MainRegion, details and dialogs in PopupRegion.
            _kit = new ScreenKit(new[]
            {
                typeof(BookingModuleViewModel), typeof(BookingModuleFilterViewModel), typeof(BookingDetailsViewModel),
                typeof(BookingDetailsChangePreferenceViewModel), typeof(BookingProcedureExtraManageViewModel),
                typeof(BookingPickListViewModel), typeof(BookingHistoryViewModel), typeof(ManualAppointmentManagementViewModel),
                typeof(ManualAppointmentAddEditViewModel), typeof(ManualAppointmentReferenceValidator), typeof(BookingDataService),
                typeof(BookingPrintService), typeof(LookupsDataService), typeof(CommonViewModel), typeof(MenuItemViewModel),
                typeof(DirectPrintService), typeof(LocalReportDataService), typeof(EmbeddedPrintService),
                typeof(EmbeddedPrintDisplayService), typeof(BarcodeService)
            }, "MainRegion", "PopupRegion");
            // The lists the screens pick from: none.
            StandInServer.SetAnswer<GetAllConsultantRequest>(new ConsultantListResponse { Entities = new List<ConsultantListDTO>() });
            StandInServer.SetAnswer<GetAllProcedureRequest>(new ProcedureListResponse { Entities = new List<ProcedureListDTO>() });
            StandInServer.SetAnswer<GetAllHosptialBySiteRequest>(new HospitalListResponse { Entities = new List<ForeignKeyItem>() });
            StandInServer.SetAnswer<GetBookingSupplierListRequest>(new LookupListResponse { Entities = new List<LookupHeaderDTO>() });
            StandInServer.SetAnswer<GetAllProcedureExtrasForBookingRequest>(new ConsultantPreferenceProcedureExtraListResponse { Entities = new List<ConsultantPreferenceProcedureExtraDTO>() });
        }

        /// <summary>
        /// Disposing the kit ends its composition; each test's kit is released here.
        /// </summary>
        public void Dispose()
        {
            _kit.Dispose();
        }

        /// <summary>
        /// Sets the search answer before opening because the grid searches as it opens; called with
        /// no bookings, it answers with an empty list. The cast expects the kit to hand back the
        /// composed BookingModuleViewModel.
        /// </summary>
        private BookingModuleViewModel OpenBookings(params BookingHeaderDTO[] bookings)
        {
            StandInServer.SetAnswer<SearchBookingRequest>(new SearchBookingResponse { Entities = bookings.ToList() });
            return (BookingModuleViewModel)_kit.Open<IBookingModuleViewModel>("MainRegion", "BookingModuleView");
        }

        /// <summary>
        /// Navigates with the query "?id=" plus the booking's id, so a booking with id G opens as
        /// "?id=G"; the load test checks that GetBookingRequest carries that same id.
        /// </summary>
        private BookingDetailsViewModel OpenBooking(BookingFullDTO booking)
        {
            StandInServer.SetAnswer<GetBookingRequest>(new GetBookingResponse { Entity = booking });
            return (BookingDetailsViewModel)_kit.Open<IBookingDetailsViewModel>("PopupRegion", "BookingDetailsView", null, "?id=" + booking.Id);
        }

        /// <summary>
        /// The menu's show-bookings command, without a booking licence, must neither navigate nor
        /// do anything but raise one notice.
        /// </summary>
        [Fact]
        public void WithoutTheBookingLicenceTheMenuDoesNotOpenTheBookings()
        {
            // Registering the view lets a navigation to it be observed; its NavigatedTo list stays
            // empty if the menu never navigates.
            var bookings = _kit.Parts.AddView("BookingModuleView");

            _kit.Parts.Get<IMenuItemViewModel>().ShowBookingCommand.Execute(null);

            Assert.Empty(bookings.NavigatedTo);
            Assert.Equal("Module Not Licensed", _kit.Notices.Single().Title);
        }

        /// <summary>
        /// The opening search excludes cancelled bookings, includes approved ones and starts at
        /// tomorrow's appointment end dates; quick find and the filter popup each lead on from
        /// there.
        /// </summary>
        [Fact]
        public void TheBookingsGridSearchesTheActiveBookingsAndFiltersByQuickFindOrFilter()
        {
            var booking = new BookingHeaderDTO { Id = Guid.NewGuid(), AppointmentReference = "APT1" };

            var bookings = OpenBookings(booking);

            var search = ScreenKit.Sent<SearchBookingRequest>().Last().EntityFilter;
            Assert.DoesNotContain(BookingStatusEnum.Cancelled, search.BookingStatuses);
            Assert.Contains(BookingStatusEnum.Approved, search.BookingStatuses);
            Assert.Equal(DateTime.Today.AddDays(1), search.AppointmentDateEndFrom);
            Assert.Same(booking, bookings.Results.Single());

            // Executing quick find sends a new search carrying the typed text, so the last request
            // is checked rather than the first.
            bookings.QuickFindFilter = "APT1";
            bookings.QuickFindFilterCommand.Execute(null);
            Assert.Equal("APT1", ScreenKit.Sent<SearchBookingRequest>().Last().EntityFilter.QuickFind);

            // The filter command opens the filter view in the popup and hands it the grid's own
            // Filter object as context.
            var filterView = _kit.Parts.AddView("BookingModuleFilterView");
            bookings.FilterCommand.Execute(null);
            Assert.Single(filterView.NavigatedTo);
            Assert.Same(bookings.Filter, _kit.Parts.Regions.Regions["PopupRegion"].Context);

            // An unapproved-only filter, applied while non-active bookings are shown, keeps to it.
            bookings.ShowNonActiveBookings = true;
            var unapproved = new List<BookingStatusEnum> { BookingStatusEnum.Awaiting, BookingStatusEnum.Rejected, BookingStatusEnum.Provisional };
            // The list is copied with ToList, so the assert below compares the sent statuses with
            // the original contents and not with the same list object.
            bookings.FilterChangedEvent.Publish(new BookingFilterDTO { BookingStatuses = unapproved.ToList() });
            Assert.False(bookings.ShowApprovedBookings || bookings.ShowNonActiveBookings);
            Assert.Equal(unapproved, ScreenKit.Sent<SearchBookingRequest>().Last().EntityFilter.BookingStatuses);
        }

        [Fact]
        public void TheGridsShortcutsAskForTheOperatorScanOfTheirPermission()
        {
            // The end time two days ahead keeps the booking within the resync rule, which offers
            // resync only for a booking not yet over.
            var booking = new BookingHeaderDTO { Id = Guid.NewGuid(), ConsultantPreferenceIds = new List<Guid> { Guid.NewGuid() }, AppointmentEndTime = DateTimeOffset.Now.AddDays(2) };
            var bookings = OpenBookings(booking);
            // Nothing is selected yet, so the view shortcut cannot run.
            Assert.False(bookings.ViewCommand.CanExecute(null));
            bookings.SelectedResult = booking;

            // Each shortcut only asks for an operator scan here; no callback is run, so none of
            // them goes further.
            bookings.ViewCommand.Execute(null);
            bookings.ViewConsultantPreferenceCommand.Execute(null);
            bookings.BookingHistoryCommand.Execute(null);
            bookings.ResyncBookingCommand.Execute(null);
            bookings.SessionStartCommand.Execute(null);
            bookings.ManualAppointmentCommand.Execute(null);
            bookings.ConsultantPreferencesCommand.Execute(null);
            bookings.AssignWorkstationCommand.Execute(null);

            // Eight commands ask for nine permissions, so one of them asks for two; the expected
            // array is ordered, so the scans must be asked in the order the commands ran.
            Assert.Equal(new[]
            {
                PermissionEnum.BookingModuleCreateViewBooking, PermissionEnum.BookingModuleViewBooking, PermissionEnum.BookingModuleManagePacks,
                PermissionEnum.BookingModuleViewHistory, PermissionEnum.BookingModuleResyncEngine, PermissionEnum.BookingModuleAllocateSession,
                PermissionEnum.BookingModuleManualAppointmentSetup, PermissionEnum.BookingModuleAllocatePack, PermissionEnum.BookingModuleAssignWorkstation
            }, _kit.ScannedFor());
            // No resync request is sent and no popup is opened, because every scan is left
            // unanswered.
            Assert.Empty(ScreenKit.Sent<ResyncBookingRequest>());
            Assert.Empty(_kit.Parts.ViewsIn("PopupRegion"));
        }

        [Fact]
        public void ADoubleClickOnTheGridWithNoBookingChosenDoesNothing()
        {
            var booking = new BookingHeaderDTO { Id = Guid.NewGuid() };
            var bookings = OpenBookings(booking);
            // The double click needs a selected booking; with none it cannot execute, and
            // selecting one enables it.
            Assert.False(bookings.DoubleClickCommand.CanExecute(null));

            bookings.SelectedResult = booking;
            Assert.True(bookings.DoubleClickCommand.CanExecute(null));
        }

        /// <summary>
        /// The workstation assigned a hospital in the assign popup (whose save, behind its operator
        /// scan, sets the workstation's hospital and hands the workstation back): the grid is
        /// searched for that hospital; with the link removed on a single site, for every booking.
        /// </summary>
        [Fact]
        public void AssigningTheWorkstationAHospitalSearchesThatHospitalsBookings()
        {
            var bookings = OpenBookings();
            var hospital = Guid.NewGuid();

            // Opening the assign popup comes first; the lines after it do what the popup's save
            // would: set the workstation's hospital and publish the workstation.
            bookings.AssignWorkstationCommand.Execute(null);
            _kit.Parts.Authorization.WorkstationHospitalId = hospital;
            _kit.Parts.Events.GetEvent<CompositePresentationEvent<BookingWorkstationDTO>>().Publish(new BookingWorkstationDTO { HospitalId = hospital });
            // The search after the publish is limited to exactly the assigned hospital.
            Assert.Equal(new[] { hospital }, ScreenKit.Sent<SearchBookingRequest>().Last().EntityFilter.HospitalIds);

            bookings.AssignWorkstationCommand.Execute(null);
            // With the hospital cleared, the published workstation has no hospital, and the search
            // sent has neither hospital nor site limits.
            _kit.Parts.Authorization.WorkstationHospitalId = null;
            _kit.Parts.Events.GetEvent<CompositePresentationEvent<BookingWorkstationDTO>>().Publish(new BookingWorkstationDTO());
            var search = ScreenKit.Sent<SearchBookingRequest>().Last().EntityFilter;
            Assert.Null(search.HospitalIds);
            Assert.Null(search.SiteLocationIds);
            // Three searches in all: one as the grid opened and one after each of the two
            // publishes.
            Assert.Equal(3, ScreenKit.Sent<SearchBookingRequest>().Length);
        }

        [Fact]
        public void ThePackScheduleAndThePickListOpenFromTheGridWithoutAScan()
        {
            var bookings = OpenBookings();
            var schedule = _kit.Parts.AddView("ScanPackLookUpView");
            var pickList = _kit.Parts.AddView("BookingPickListView");

            // Both commands navigate straight to their views; the pack schedule is told it comes
            // from the booking module through FromFunction.
            bookings.ShowPackScheduleCommand.Execute(null);
            bookings.ProducePickListCommand.Execute(null);

            Assert.Equal("BookingModule", schedule.NavigatedTo.Single().Parameters["FromFunction"]);
            Assert.Single(pickList.NavigatedTo);
            // No operator scan is asked for by either command.
            Assert.Empty(_kit.OperatorScans);
        }

        [Fact]
        public void TheResyncIsOfferedOnlyForABookingNotYetOverAndTellsWhatTheEngineAnswered()
        {
            // One booking ended a day ago and one ends a day ahead; only the second may be
            // resynced.
            var over = new BookingHeaderDTO { Id = Guid.NewGuid(), AppointmentEndTime = DateTimeOffset.Now.AddDays(-1) };
            var coming = new BookingHeaderDTO { Id = Guid.NewGuid(), AppointmentEndTime = DateTimeOffset.Now.AddDays(1) };
            var bookings = OpenBookings(over, coming);
            bookings.SelectedResult = over;
            Assert.False(bookings.ResyncBookingCommand.CanExecute(null));
            bookings.SelectedResult = coming;
            Assert.True(bookings.ResyncBookingCommand.CanExecute(null));

            // The engine's answer is a failure with a reason; that reason is what the user must be
            // told.
            StandInServer.SetAnswer<ResyncBookingRequest>(new EmptyResponse { IsSuccess = false, FailureReason = "Engine down" });
            // The command itself only asks for a scan, as the shortcut test shows, so the send
            // step is called directly to reach the request.
            bookings.ResyncBookingSend();

            Assert.Equal(coming.Id, ScreenKit.Sent<ResyncBookingRequest>().Single().BookingId);
            // The failure reason becomes the content of the single notice raised.
            Assert.Equal("Engine down", _kit.Notices.Single().Content);
        }

        [Fact]
        public void ABookingIsLoadedAndItsApprovalAwaitsTheOperatorScan()
        {
            // An awaiting booking is one whose approval command can execute.
            var booking = new BookingFullDTO { Id = Guid.NewGuid(), BookingStatus = BookingStatusEnum.Awaiting };
            var details = OpenBooking(booking);

            Assert.Equal(booking.Id, ScreenKit.Sent<GetBookingRequest>().Single().EntityId);
            Assert.Same(booking, details.Model);
            Assert.True(details.ApproveBookingCommand.CanExecute(null));

            // Approving only asks for the approve/decline scan; with no callback run, the status
            // stays Awaiting and no save is sent.
            details.ApproveBookingCommand.Execute(null);

            Assert.Equal(new[] { PermissionEnum.BookingDetailsApproveDecline }, _kit.ScannedFor());
            Assert.Equal(BookingStatusEnum.Awaiting, booking.BookingStatus);
            Assert.Empty(ScreenKit.Sent<SaveBookingRequest>());
        }

        [Fact]
        public void ASetTheBookingHadIsListedForRemovalAndOneAddedInTheEditIsDropped()
        {
            var had = new PackCalendarItemDTO { PackId = Guid.NewGuid() };
            var booking = new BookingFullDTO { Id = Guid.NewGuid(), Packs = new List<PackCalendarItemDTO> { had } };
            var details = OpenBooking(booking);
            var lookUp = _kit.Parts.AddView("ScanPackLookUpView");

            // Adding an extra set opens the pack look-up marked as coming from BookingDetails; the
            // published look-up result plays the part of the scanned pack.
            details.AddExtraSetFromInventoryCommand.Execute(null);
            _kit.Parts.Events.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>().Publish(new ScanPackLookUpResultDTO { Id = Guid.NewGuid(), UniqueCode = "PK2" });
            // The scanned pack is appended to the booking's packs with the scanned UniqueCode.
            var added = booking.Packs.Last();
            details.SelectedPack = added;
            // Removing a pack added in this edit drops it from both Packs and AddedPacks without
            // listing it for removal.
            details.RemoveSetCommand.Execute(null);
            details.SelectedPack = had;
            // Removing the pack the booking already had takes it out of Packs and lists it in
            // RemovedPacks, which is what the server is meant to see.
            details.RemoveSetCommand.Execute(null);

            Assert.Equal("BookingDetails", lookUp.NavigatedTo.Single().Parameters["FromFunction"]);
            Assert.Equal("PK2", added.UniqueCode);
            Assert.Empty(booking.Packs);
            Assert.Empty(booking.AddedPacks);
            Assert.Same(had, booking.RemovedPacks.Single());
        }

        [Fact]
        public void TheBookingsPreferencesAreChangedInTheChangePreferenceScreenAndKeptOnOk()
        {
            var current = Guid.NewGuid();
            var booking = new BookingFullDTO { Id = Guid.NewGuid(), ConsultantPreferenceIds = new List<Guid> { current } };
            var details = OpenBooking(booking);
            var row = new BookingPreferenceHeaderDTO { Id = current };
            StandInServer.SetAnswer<SearchBookingPreferenceRequest>(new SearchBookingPreferenceResponse { Entities = new List<BookingPreferenceHeaderDTO> { row } });
            // The view is registered with the composed view model itself, so the navigation
            // reaches the same object the test then drives.
            var change = (BookingDetailsChangePreferenceViewModel)_kit.Parts.AddView("BookingDetailsChangePreferenceView", _kit.Parts.Get<IBookingDetailsChangePreferenceViewModel>());

            details.ChangePreferenceCommand.Execute(null);

            // The preference search is filtered by the booking's current preference ids.
            Assert.Equal(new[] { current }, ScreenKit.Sent<SearchBookingPreferenceRequest>().Single().EntityFilter.ConsultantPreferenceIds);
            change.SelectedResult = change.Results.Single();
            // Opening the picker for the selected row asks for the manage-preferences scan.
            change.ChangePreferenceCommand.Execute(null);
            Assert.Equal(new[] { PermissionEnum.ManagePatientPreferences }, _kit.ScannedFor());

            var picked = new ConsultantPreferenceHeaderDTO { Id = Guid.NewGuid(), ConsultantFullName = "Dr Bone", Hospital = new ForeignKeyItem { Description = "General" } };
            // Publishing the chosen preference does what the picker would; the selected row takes
            // the consultant's full name.
            _kit.Parts.Events.GetEvent<CompositePresentationEvent<ConsultantPreferenceHeaderDTO>>().Publish(picked);
            Assert.Equal("Dr Bone", change.Results.Single().ConsultantName);
            // OK writes the rows' ids back into the booking, replacing the old preference id with
            // the picked one.
            change.OkCommand.Execute(null);

            Assert.Equal(new[] { picked.Id }, booking.ConsultantPreferenceIds);
        }

        [Fact]
        public void APreferencePickerClosedWithoutAChoiceLetsTheNextPickSwapOnce()
        {
            var current = Guid.NewGuid();
            var booking = new BookingFullDTO { Id = Guid.NewGuid(), ConsultantPreferenceIds = new List<Guid> { current } };
            var details = OpenBooking(booking);
            StandInServer.SetAnswer<SearchBookingPreferenceRequest>(new SearchBookingPreferenceResponse { Entities = new List<BookingPreferenceHeaderDTO> { new BookingPreferenceHeaderDTO { Id = current } } });
            var change = (BookingDetailsChangePreferenceViewModel)_kit.Parts.AddView("BookingDetailsChangePreferenceView", _kit.Parts.Get<IBookingDetailsChangePreferenceViewModel>());
            details.ChangePreferenceCommand.Execute(null);
            change.SelectedResult = change.Results.Single();

            // The picker is closed without a choice, which publishes nothing, and opened again.
            change.ChangePreferenceCommand.Execute(null);
            // Two openings are followed by one publish; the row is replaced once, so Results still
            // holds a single row and the booking a single id.
            change.ChangePreferenceCommand.Execute(null);
            var picked = new ConsultantPreferenceHeaderDTO { Id = Guid.NewGuid(), ConsultantFullName = "Dr Bone", Hospital = new ForeignKeyItem { Description = "General" } };
            _kit.Parts.Events.GetEvent<CompositePresentationEvent<ConsultantPreferenceHeaderDTO>>().Publish(picked);
            change.OkCommand.Execute(null);

            Assert.Equal("Dr Bone", change.Results.Single().ConsultantName);
            Assert.Equal(new[] { picked.Id }, booking.ConsultantPreferenceIds);
        }

        [Fact]
        public void TheBookingsClustersAreLoadedAndSavedOnlyOnceTheDeclarationIsConfirmed()
        {
            var booking = new BookingFullDTO { Id = Guid.NewGuid() };
            var details = OpenBooking(booking);
            // The clusters load with status NotRequired for this booking.
            StandInServer.SetAnswer<GetBookingProcedureExtrasRequest>(new BookingProcedureExtrasResponse { Entity = new BookingProcedureExtraFullDTO { Id = booking.Id, ProcedureExtraStatus = BookingProcedureExtraStatusEnum.NotRequired } });
            var clusters = (BookingProcedureExtraManageViewModel)_kit.Parts.AddView("BookingProcedureExtraManageView", _kit.Parts.Get<IBookingProcedureExtraManageViewModel>());

            details.ManageProcedureExtrasCommand.Execute(null);

            Assert.Equal(booking.Id, ScreenKit.Sent<GetBookingProcedureExtrasRequest>().Single().EntityId);
            // The NotRequired status is shown through the ProcedureExtraNotRequired flag.
            Assert.True(clusters.ProcedureExtraNotRequired);
            // Saving without the declaration confirmed asks for no scan.
            clusters.Save();
            Assert.Empty(_kit.OperatorScans);

            // With the declaration confirmed, saving asks for the save-bookings scan; no request
            // is sent while the scan is unanswered.
            clusters.ProcedureExtraDeclaration = true;
            clusters.Save();
            Assert.Equal(new[] { PermissionEnum.SaveBookings }, _kit.ScannedFor());
            Assert.Empty(ScreenKit.Sent<SaveBookingProcedureExtrasRequest>());
        }

        [Fact]
        public void ABookingWhoseExternalKitWasReceivedIsSavedAsReceived()
        {
            var booking = new BookingFullDTO { Id = Guid.NewGuid() };
            var details = OpenBooking(booking);
            StandInServer.SetAnswer<GetBookingProcedureExtrasRequest>(new BookingProcedureExtrasResponse { Entity = new BookingProcedureExtraFullDTO { Id = booking.Id, ProcedureExtraStatus = BookingProcedureExtraStatusEnum.ExternalKitReceived } });
            var clusters = (BookingProcedureExtraManageViewModel)_kit.Parts.AddView("BookingProcedureExtraManageView", _kit.Parts.Get<IBookingProcedureExtraManageViewModel>());

            details.ManageProcedureExtrasCommand.Execute(null);

            // A received external kit shows as the external-kit option, and its received
            // declaration is not shown.
            Assert.True(clusters.ProcedureExtraExternalKit);
            Assert.False(clusters.ShowExternalKitReceivedDeclaration);
            clusters.ProcedureExtraDeclaration = true;
            clusters.Save();
            // Running the scan's callback with true lets the save go through; the request keeps
            // the ExternalKitReceived status and no notice is raised.
            _kit.OperatorScans.Single().Callback(true);

            Assert.Empty(_kit.Notices);
            Assert.Equal(BookingProcedureExtraStatusEnum.ExternalKitReceived, ScreenKit.Sent<SaveBookingProcedureExtrasRequest>().Single().Entity.ProcedureExtraStatus);
        }

        [Fact]
        public void ThePickListAsksBeforeALongRangeAndTellsWhenNoBookingIsFound()
        {
            StandInServer.SetAnswer<GetBookingPickListRequest>(new GetBookingPickListResponse { IsSuccess = true, Entities = new List<BookingPickListDTO>() });
            var pickList = (BookingPickListViewModel)_kit.Open<IBookingPickListViewModel>("PopupRegion", "BookingPickListView");
            // Opening the pick list loads the hospitals and sets the from date to tomorrow.
            Assert.Single(ScreenKit.Sent<GetAllHosptialBySiteRequest>());
            Assert.Equal(DateTime.Today.AddDays(1), pickList.AppointmentDateFrom);

            // A seven-day range makes printing ask for confirmation titled "Confirm Dates"; the
            // kit answers with ConfirmAnswer.
            pickList.AppointmentDateTo = pickList.AppointmentDateFrom.AddDays(7);
            // Declining the confirmation sends no pick-list request.
            _kit.ConfirmAnswer = false;
            pickList.PrintCommand.Execute(null);
            Assert.Equal("Confirm Dates", _kit.Confirmations.Single().Title);
            Assert.Empty(ScreenKit.Sent<GetBookingPickListRequest>());

            // Accepting sends the request with no hospital limit; the empty answer then raises the
            // "No bookings" notice.
            _kit.ConfirmAnswer = true;
            pickList.PrintCommand.Execute(null);
            var sent = ScreenKit.Sent<GetBookingPickListRequest>().Single().EntityFilter;
            Assert.Null(sent.HospitalIds);
            Assert.Equal("No bookings", _kit.Notices.Single().Title);
        }

        [Fact]
        public void AFoundPickListIsShownOnScreenWhenTheWorkstationHasNoLaserPrinter()
        {
            // One pick list is returned, so the display path is taken instead of the notice.
            var lists = new List<BookingPickListDTO> { new BookingPickListDTO() };
            StandInServer.SetAnswer<GetBookingPickListRequest>(new GetBookingPickListResponse { IsSuccess = true, Entities = lists });
            var pickList = (BookingPickListViewModel)_kit.Open<IBookingPickListViewModel>("PopupRegion", "BookingPickListView");
            var display = _kit.Parts.AddView("DisplayBookingPickListView");

            // Printing navigates the popup to the display view with DataInContext "True" and sets
            // the returned list itself as context; no job reaches the printer.
            pickList.PrintCommand.Execute(null);

            Assert.Equal("True", display.NavigatedTo.Single().Parameters["DataInContext"]);
            Assert.Same(lists, _kit.Parts.Regions.Regions["PopupRegion"].Context);
            Assert.Empty(_kit.Printer.Jobs);
        }

        [Fact]
        public void ManualAppointmentsAreSearchedAndANewOneIsRefusedUntilItsDetailsAreGiven()
        {
            // The management screen searches manual appointments as it opens, and its add command
            // cannot execute here.
            var appointments = _kit.Open<IManualAppointmentManagementViewModel>("PopupRegion", "ManualAppointmentManagementView");
            Assert.Single(ScreenKit.Sent<SearchManualAppointmentRequest>());
            Assert.False(appointments.AddCommand.CanExecute(null));

            // The add screen is titled for adding and loads the consultants as it opens.
            var add = (ManualAppointmentAddEditViewModel)_kit.Open<IManualAppointmentAddEditViewModel>("PopupRegion", "ManualAppointmentAddEditView");
            Assert.Equal("Add Manual Appointment", add.Title);
            Assert.Single(ScreenKit.Sent<GetAllConsultantRequest>());

            // Saving with nothing filled in fails validation: IsValid is false, and neither a scan
            // nor a save request follows.
            add.Save();

            Assert.False(add.IsValid);
            Assert.Empty(_kit.OperatorScans);
            Assert.Empty(ScreenKit.Sent<SaveManualAppointmentRequest>());
        }

        [Fact]
        public void AManualAppointmentRequestThatWasNotSentLeavesTheScreenOpen()
        {
            // Every field the add/edit screen needs is filled, so validation passes and the save
            // reaches its scan.
            var appointment = new ManualAppointmentFullDTO
            {
                Id = Guid.NewGuid(), HospitalId = Guid.NewGuid(), ConsultantId = Guid.NewGuid(), ProcedureId = Guid.NewGuid(),
                AppointmentStartDate = DateTime.Today.AddDays(1), OriginalAppointmentStartDate = DateTime.Today.AddDays(1),
                AppointmentStartTime = TimeSpan.FromHours(9), AppointmentDuration = 60, AppointmentReference = "APT9"
            };
            StandInServer.SetAnswer<GetManualAppointmentRequest>(new ManualAppointmentResponse { Entity = appointment });
            // The preference matching consultant, procedure and hospital is answered with an id;
            // the save itself is answered as failed.
            StandInServer.SetAnswer<GetConsultantPreferenceByConsultantAndProcedureAndHospitalRequest>(new ConsultantPreferenceIdResponse { EntityId = Guid.NewGuid() });
            StandInServer.SetAnswer<SaveManualAppointmentRequest>(new ManualAppointmentResponse { IsSuccess = false });
            var saved = 0;
            // Counts each publish of a saved appointment; a failed save must leave the count at
            // zero.
            _kit.Parts.Events.GetEvent<CompositePresentationEvent<ManualAppointmentFullDTO>>().Subscribe(a => saved++);
            var edit = (ManualAppointmentAddEditViewModel)_kit.Open<IManualAppointmentAddEditViewModel>("PopupRegion", "ManualAppointmentAddEditView", null, "?id=" + appointment.Id);

            edit.Save();
            // Granting the scan sends the save; the failure raises a notice, and its callback is
            // run as the user's acknowledgement.
            _kit.OperatorScans.Single().Callback(true);
            var notice = _kit.Notices.Single();
            notice.Callback();

            Assert.Single(ScreenKit.Sent<SaveManualAppointmentRequest>());
            Assert.Equal("This request was not sucessfully sent", notice.Content);
            Assert.Equal(0, saved);
            // After the failure the edit screen remains in the popup region.
            Assert.Contains(edit, _kit.Parts.ViewsIn("PopupRegion"));
        }

        [Fact]
        public void ABookingsHistoryIsSearchedForThatBooking()
        {
            var bookingId = Guid.NewGuid();

            // The history screen takes the booking id from the navigation query and searches
            // history for that booking only.
            _kit.Open<IBookingHistoryViewModel>("PopupRegion", "BookingHistoryView", null, "?id=" + bookingId);

            Assert.Equal(bookingId, ScreenKit.Sent<SearchBookingHistoryRequest>().Single().EntityFilter.BookingId);
        }
    }
}
