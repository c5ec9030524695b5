/*
 * Drives the bookings set-up view models through a ScreenKit composed from a fixed list of part
 * types and two regions, with StandInServer answering each request type the screens send. The
 * constructor gives empty answers for the pick lists, and a test that sets an answer again for one
 * of those request types expects its own answer to be used. Each test sets the answers it needs,
 * opens a screen in PopupRegion with Open, and drives the screen's commands or properties. It then
 * checks the requests recorded by ScreenKit.Sent, the notices and operator scans the kit collects,
 * and the view model's own state. Dispose releases the kit after every test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Prism.Events;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Modules.BookingsManagement.CustomValidation;
using SyvaVan.Client.Modules.BookingsManagement.Services;
using SyvaVan.Client.Modules.BookingsManagement.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Bookings;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.Bookings;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Bookings;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Tests.Transfer;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.BookingsManagementArea
{
    /// <summary>
    /// The bookings set-up screens through their view models, composed by MEF with the real
    /// services and the server stand-in: consultant preferences (also as the booking's preference
    /// picker), their packs, duplicates and multi-edits, consultants, procedures, procedure
    /// clusters, the module settings and the availability checks.
    /// </summary>
    public sealed class BookingsManagementTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance of this class for each test, so every test gets its own kit
        /// with its own composition, regions and recorded traffic.
        /// </summary>
        private readonly ScreenKit _kit;

        public BookingsManagementTests()
        {
            // The list holds the view models under test together with the data services,
            // validators, search packs and filter they import.
            // ImportConsultantPreferencesViewModel is looked up by name in the assembly and
            // namespace of its interface, so this code names it only as a string. Open uses
            // PopupRegion for every screen here.
            _kit = new ScreenKit(new[]
            {
                typeof(ConsultantPreferencesManagementViewModel), typeof(ConsultantPreferencesAddViewModel), typeof(ConsultantPreferencesManagePacksViewModel),
                typeof(ConsultantPreferencesDuplicateViewModel), typeof(ConsultantManagementViewModel), typeof(ConsultantAddEditViewModel),
                typeof(ProcedureManagementViewModel), typeof(ProcedureAddEditViewModel), typeof(ProcedureExtraManagementViewModel),
                typeof(ProcedureExtraManagePacksViewModel), typeof(ProcedureExtraMultiEditViewModel), typeof(BookingModuleSettingsEditViewModel), typeof(ConsultantPreferencesMultiEditViewModel), typeof(IImportConsultantPreferencesViewModel).Assembly.GetType(typeof(IImportConsultantPreferencesViewModel).Namespace + ".ImportConsultantPreferencesViewModel"), typeof(BackgroundProcessService),
                typeof(AvailabilityCheckManagementViewModel), typeof(AvailabilityCheckEditViewModel), typeof(BookingsManagementDataService), typeof(LookupsDataService),
                typeof(ConsultantPreferenceDuplicateValidator), typeof(ConsultantPreferenceHospitalValidator), typeof(ConsultantPreferenceVariantValidator),
                typeof(ConsultantReferenceValidator), typeof(ProcedureCodeValidator), typeof(ProcedureExtraDescriptionValidator),
                typeof(ProcedureExtraSearchPackViewModel), typeof(ConsultantPreferencesSearchPackViewModel), typeof(ProcedureFilterViewModel)
            }, "MainRegion", "PopupRegion");
            // The lists the screens pick from: none.
            StandInServer.SetAnswer<GetAllConsultantRequest>(new ConsultantListResponse { Entities = new List<ConsultantListDTO>() });
            StandInServer.SetAnswer<GetAllConsultantWithSpecialityRequest>(new ConsultantHeaderListResponse { Entities = new List<ConsultantHeaderDTO>() });
            StandInServer.SetAnswer<GetAllProcedureExtrasForConsltantPreferenceRequest>(new ConsultantPreferenceProcedureExtraListResponse { Entities = new List<ConsultantPreferenceProcedureExtraDTO>() });
            StandInServer.SetAnswer<GetAllProcedureRequest>(new ProcedureListResponse { Entities = new List<ProcedureListDTO>() });
            StandInServer.SetAnswer<GetAllHospitalRequest>(new HospitalListResponse { Entities = new List<ForeignKeyItem>() });
            StandInServer.SetAnswer<GetBookingProcedureSpecialityListRequest>(new LookupListResponse { Entities = new List<LookupHeaderDTO>() });
            StandInServer.SetAnswer<GetBookingProcedureChapterListRequest>(new LookupListResponse { Entities = new List<LookupHeaderDTO>() });
            StandInServer.SetAnswer<GetBookingSupplierListRequest>(new LookupListResponse { Entities = new List<LookupHeaderDTO>() });
            StandInServer.SetAnswer<GetAllTransferLocationsByDefaultSiteRequest>(new TransferPointListResponse { Entities = new List<ForeignKeyItem>() });
            StandInServer.SetAnswer<GetAllParentProcedureExtrasRequest>(new ProcedureExtraListResponse { Entities = new List<ForeignKeyItem>() });
        }

        /// <summary>
        /// xUnit calls Dispose after each test because the class implements IDisposable, so each
        /// kit is released before the next test builds its own.
        /// </summary>
        public void Dispose()
        {
            _kit.Dispose();
        }

        /// <summary>
        /// Builds a full preference with new ids for itself and for its hospital, consultant and
        /// procedure, so a test can match the EntityId sent in a get request against this one.
        /// Tests add items straight to PreferredPacks and LoanKitRequirements, so the DTO must
        /// create those lists itself.
        /// </summary>
        private static ConsultantPreferenceFullDTO Preference()
        {
            return new ConsultantPreferenceFullDTO
            {
                Id = Guid.NewGuid(),
                Hospital = new ForeignKeyItem { Id = Guid.NewGuid() },
                Consultant = new ConsultantHeaderDTO { Id = Guid.NewGuid() },
                Procedure = new ProcedureHeaderDTO { Id = Guid.NewGuid() }
            };
        }

        /// <summary>
        /// Passes data and query on to the kit in the reverse of this helper's parameter order. The
        /// query is the navigation string, such as "?id=" + id, and data is the object handed to
        /// the screen. Callers cast the result to the concrete view model to reach members the
        /// interface lacks.
        /// </summary>
        private T Open<T>(string viewName, string query = "", object data = null)
        {
            return _kit.Open<T>("PopupRegion", viewName, data, query);
        }

        [Fact]
        public void TheProcedureFiltersPickersOpenNothingWhileTheirListsHaveNotArrived()
        {
            // Both lists the filter's pickers need come back as a business exception instead of
            // entities, so the filter never holds either list.
            StandInServer.SetAnswer<GetBookingProcedureChapterListRequest>(Agatha.Common.ExceptionType.Business, new Agatha.Common.ExceptionInfo { Message = "lost", Type = "X" });
            StandInServer.SetAnswer<GetBookingProcedureSpecialityListRequest>(Agatha.Common.ExceptionType.Business, new Agatha.Common.ExceptionInfo { Message = "lost", Type = "X" });
            var filter = (ProcedureFilterViewModel)Open<IProcedureFilterViewModel>("ProcedureFilterView", data: new ProcedureFilterDTO());
            var shown = 0;
            // SelectedItemRequest is the interaction request that opens a picker, so counting how
            // often it is raised shows whether any picker opened.
            filter.SelectedItemRequest.Raised += (sender, args) => shown++;

            filter.SelectChapterCommand.Execute(null);
            filter.SelectSpecialityCommand.Execute(null);

            // Neither command raised the request, because neither list was ever loaded.
            Assert.Equal(0, shown);
        }

        [Fact]
        public void ThePreferencesAreSearchedAndOnlyAnOperatorWithThePermissionMayAddOrViewOne()
        {
            var preference = new ConsultantPreferenceHeaderDTO { Id = Guid.NewGuid(), IsActive = true };
            StandInServer.SetAnswer<SearchConsultantPreferenceRequest>(new ConsultantPreferenceSearchResponse { Entities = new List<ConsultantPreferenceHeaderDTO> { preference } });

            // Opening the screen with no query sends one search straight away, and the answered
            // header comes back as the same instance in Results.
            var preferences = (ConsultantPreferencesManagementViewModel)Open<IConsultantPreferencesManagementViewModel>("ConsultantPreferencesManagementView");

            Assert.Single(ScreenKit.Sent<SearchConsultantPreferenceRequest>());
            Assert.Same(preference, preferences.Results.Single());
            // With no FromFunction in the query the screen is not acting as a picker, so its OK
            // and Cancel buttons stay hidden.
            Assert.False(preferences.IsOkCancelVisible);
            preferences.SelectedResult = preference;
            // Even with a row selected, add, view and deactivate are all refused, because the test
            // operator holds none of the permissions these commands check.
            Assert.False(preferences.AddCommand.CanExecute(null));
            Assert.False(preferences.ViewPreferenceCommand.CanExecute(null));
            Assert.False(preferences.DeactivateCommand.CanExecute(null));
        }

        [Fact]
        public void AsTheBookingsPickerThePreferencesLeaveOutTheBookingsOwnAndHandBackTheOnePicked()
        {
            var current = Guid.NewGuid();
            var other = new ConsultantPreferenceHeaderDTO { Id = Guid.NewGuid() };
            StandInServer.SetAnswer<SearchConsultantPreferenceRequest>(new ConsultantPreferenceSearchResponse { Entities = new List<ConsultantPreferenceHeaderDTO> { other } });
            ConsultantPreferenceHeaderDTO picked = null;
            // The picked preference comes back on the generic CompositePresentationEvent of the
            // header type. The subscription is made before the screen opens so that no publish is
            // missed.
            _kit.Parts.Events.GetEvent<CompositePresentationEvent<ConsultantPreferenceHeaderDTO>>().Subscribe(p => picked = p);

            // FromFunction=BookingDetailsChangePreference makes the screen act as the booking's
            // picker, and id names the preference the booking already has.
            var preferences = (ConsultantPreferencesManagementViewModel)Open<IConsultantPreferencesManagementViewModel>(
                "ConsultantPreferencesManagementView", "?FromFunction=BookingDetailsChangePreference&id=" + current);

            Assert.True(preferences.IsOkCancelVisible);
            // The current id goes into the search filter's ExcludeIds, so the booking's own
            // preference is never offered back to it.
            Assert.Equal(new[] { current }, ScreenKit.Sent<SearchConsultantPreferenceRequest>().Single().EntityFilter.ExcludeIds);
            preferences.SelectedResult = other;
            // Both the single selection and the selected-results list are set before OK, so the
            // pick is in place whichever of them OK reads.
            preferences.SetSelectedResults(new[] { other });
            preferences.OKCommand.Execute(null);
            Assert.Same(other, picked);
        }

        [Fact]
        public void ANewPreferenceLoadsItsListsAndIsRefusedWithoutItsDetails()
        {
            var add = (ConsultantPreferencesAddViewModel)Open<IConsultantPreferencesAddViewModel>("ConsultantPreferencesAddView");

            Assert.Equal("Add Consultant Preference", add.Title);
            // Opening the add screen asks once for the consultants with their specialities.
            Assert.Single(ScreenKit.Sent<GetAllConsultantWithSpecialityRequest>());
            // Save on an empty model runs validation first, and the validation fails. Because of
            // that no operator scan is asked for and no save request is sent.
            add.Save();
            Assert.False(add.IsValid);
            Assert.Empty(_kit.OperatorScans);
            Assert.Empty(ScreenKit.Sent<SaveConsultantPreferenceRequest>());
        }

        [Fact]
        public void APreferencesPacksAreLoadedForEditing()
        {
            var preference = Preference();
            StandInServer.SetAnswer<GetConsultantPreferenceRequest>(new ConsultantPreferenceResponse { Entity = preference });

            // The id in the query is sent as the EntityId of the get request, and the answered DTO
            // becomes Model as the very same instance.
            var packs = (ConsultantPreferencesManagePacksViewModel)Open<IConsultantPreferencesManagePacksViewModel>("ConsultantPreferencesManagePacksView", "?id=" + preference.Id);

            Assert.Equal(preference.Id, ScreenKit.Sent<GetConsultantPreferenceRequest>().First().EntityId);
            Assert.Equal("Manage Consultant Preference", packs.Title);
            Assert.Same(preference, packs.Model);
        }

        [Fact]
        public void ALoanKitRequirementPickedWhileAPackIsSelectedStaysPicked()
        {
            var preference = Preference();
            var pack = new ConsultantPreferencePreferredPackDTO { Id = Guid.NewGuid() };
            var loanKit = new ConsultantPreferenceLoanKitRequirementDTO { Id = Guid.NewGuid() };
            preference.PreferredPacks.Add(pack);
            preference.LoanKitRequirements.Add(loanKit);
            StandInServer.SetAnswer<GetConsultantPreferenceRequest>(new ConsultantPreferenceResponse { Entity = preference });
            var packs = (ConsultantPreferencesManagePacksViewModel)Open<IConsultantPreferencesManagePacksViewModel>("ConsultantPreferencesManagePacksView", "?id=" + preference.Id);

            packs.SelectedPreferredPack = pack;
            // Picking a loan kit requirement clears the preferred pack selection, so only one of
            // the two lists has a selection at a time.
            packs.SelectedLoanKitRequirement = loanKit;

            Assert.Null(packs.SelectedPreferredPack);
            Assert.Same(loanKit, packs.SelectedLoanKitRequirement);
        }

        [Fact]
        public void ADoubleClickOnAPackSearchWithNoRowSelectedPicksNothing()
        {
            // Both search packs are taken straight from the container instead of being opened by
            // navigation, so neither of them has a row selected.
            var clusterSearch = (ProcedureExtraSearchPackViewModel)_kit.Parts.Get<IProcedureExtraSearchPackViewModel>();
            var preferenceSearch = (ConsultantPreferencesSearchPackViewModel)_kit.Parts.Get<IConsultantPreferencesSearchPackViewModel>();
            var picked = 0;
            // The events a double click would publish all bump one counter, so a total of zero
            // means neither search picked anything.
            _kit.Parts.Events.GetEvent<PackProcedureExtraSearchEvent>().Subscribe(p => picked++);
            _kit.Parts.Events.GetEvent<PackConsultantPreferenceSearchEvent>().Subscribe(p => picked++);

            clusterSearch.DoubleClickCommand.Execute(null);
            preferenceSearch.DoubleClickCommand.Execute(null);

            Assert.Equal(0, picked);
        }

        [Fact]
        public void APreferenceIsLoadedToBeDuplicatedWithTheConsultantsAndProceduresToChooseFrom()
        {
            var preference = Preference();
            StandInServer.SetAnswer<GetConsultantPreferenceRequest>(new ConsultantPreferenceResponse { Entity = preference });

            // FromFunction=CPManagement names the management screen as the caller. The test checks
            // only what is loaded when the screen opens.
            var duplicate = (ConsultantPreferencesDuplicateViewModel)Open<IConsultantPreferencesDuplicateViewModel>("ConsultantPreferencesDuplicateView", "?id=" + preference.Id + "&FromFunction=CPManagement");

            Assert.Equal("Duplicate Consultant Preference", duplicate.Title);
            Assert.Equal(preference.Id, ScreenKit.Sent<GetConsultantPreferenceRequest>().Single().EntityId);
            // The consultants and the procedures the duplicate can be moved onto are each
            // requested once.
            Assert.Single(ScreenKit.Sent<GetAllConsultantRequest>());
            Assert.Single(ScreenKit.Sent<GetAllProcedureRequest>());
        }

        [Fact]
        public void APreferencesMultiEditLooksForTheClustersOfTheChosenProceduresAndTellsWhenThereAreNone()
        {
            var procedureId = Guid.NewGuid();
            StandInServer.SetAnswer<GetAllParentProcedureExtrasForProceduresRequest>(new ProcedureExtraWithHeaderInfoListResponse { Entities = new List<ProcedureExtraHeaderDTO>() });
            // The two id parameters name the preferences being edited, and AdditionalId names the
            // procedure whose clusters are looked up. Confirm is refused while nothing has been
            // picked.
            var edit = (ConsultantPreferencesMultiEditViewModel)Open<IConsultantPreferencesMultiEditViewModel>(
                "ConsultantPreferencesMultiEditView", "?id=" + Guid.NewGuid() + "&id=" + Guid.NewGuid() + "&AdditionalId=" + procedureId);
            Assert.False(edit.ConfirmCommand.CanExecute(null));

            // The cluster add is run with the second tab selected.
            edit.SelectedTabIndex = 1;
            edit.AddProcedureExtraCommand.Execute(null);

            // Only the AdditionalId procedure is sent in ProcedureIds. The empty answer then gives
            // a notice titled No Available Clusters, and Confirm stays refused.
            Assert.Equal(new[] { procedureId }, ScreenKit.Sent<GetAllParentProcedureExtrasForProceduresRequest>().Single().ProcedureIds);
            Assert.Equal("No Available Clusters", _kit.Notices.Single().Title);
            Assert.False(edit.ConfirmCommand.CanExecute(null));
        }

        [Fact]
        public void AnImportCannotBeSavedBeforeAFileHasBeenReadAndChecked()
        {
            // The file is chosen in a WPF file dialog, which cannot open here: the job is followed
            // up to the choice.
            var import = Open<IImportConsultantPreferencesViewModel>("ImportConsultantPreferencesView");

            // CanSave and the save command's CanExecute both answer false, because no file has
            // been read yet.
            Assert.False(import.CanSave());
            Assert.False(import.SaveCommand.CanExecute(null));
        }

        [Fact]
        public void TheConsultantsAreSearchedAndANewOneIsRefusedWithoutItsDetails()
        {
            StandInServer.SetAnswer<SearchConsultantRequest>(new ConsultantSearchResponse { Entities = new List<ConsultantHeaderDTO>() });
            // Opening the management screen sends one search, which is answered with an empty
            // list.
            Open<IConsultantManagementViewModel>("ConsultantManagementView");
            Assert.Single(ScreenKit.Sent<SearchConsultantRequest>());

            var add = (ConsultantAddEditViewModel)Open<IConsultantAddEditViewModel>("ConsultantAddEditView");
            Assert.Equal("Add Consultant", add.Title);
            // The save is refused by validation, so no SaveConsultantRequest is sent.
            add.Save();

            Assert.False(add.IsValid);
            Assert.Empty(ScreenKit.Sent<SaveConsultantRequest>());
        }

        [Fact]
        public void ALoanKitConsultantOffersNoSpecialitiesToPick()
        {
            // FromFunction=LoanKit puts the add screen into its loan kit mode, which IsLoanKitView
            // reports.
            var add = (ConsultantAddEditViewModel)Open<IConsultantAddEditViewModel>("ConsultantAddEditView", "?FromFunction=LoanKit");
            var asked = 0;
            add.SelectedItemRequest.Raised += (sender, e) => asked++;

            // The speciality picker is asked to open, yet the speciality list is never requested
            // and the picker request is never raised.
            add.SelectSpecialityCommand.Execute(null);

            Assert.True(add.IsLoanKitView);
            Assert.Empty(ScreenKit.Sent<GetBookingProcedureSpecialityListRequest>());
            Assert.Equal(0, asked);
        }

        [Fact]
        public void TheProceduresAreSearchedAndANewOneIsRefusedWithoutItsDetails()
        {
            StandInServer.SetAnswer<SearchProcedureRequest>(new ProcedureSearchResponse { Entities = new List<ProcedureHeaderDTO>() });
            Open<IProcedureManagementViewModel>("ProcedureManagementView");
            Assert.Single(ScreenKit.Sent<SearchProcedureRequest>());

            // Same pattern as for consultants: one search on opening the management screen, then
            // an add that validation refuses before any save is sent.
            var add = (ProcedureAddEditViewModel)Open<IProcedureAddEditViewModel>("ProcedureAddEditView");
            Assert.Equal("Add Procedure", add.Title);
            add.Save();

            Assert.False(add.IsValid);
            Assert.Empty(ScreenKit.Sent<SaveProcedureRequest>());
        }

        [Fact]
        public void ANewLoanKitProcedureOffersTheChaptersAndSpecialitiesSortedWithTheDefaultChapterChosen()
        {
            var none = new LookupHeaderDTO { Id = Guid.NewGuid(), Description = "None" };
            // The chapters arrive as None then Cardiac, and the specialities as Ortho then ENT.
            // The screen offers each list sorted by description, Cardiac before None and ENT
            // before Ortho.
            StandInServer.SetAnswer<GetBookingProcedureChapterListRequest>(new LookupListResponse { Entities = new List<LookupHeaderDTO> { none, new LookupHeaderDTO { Id = Guid.NewGuid(), Description = "Cardiac" } } });
            StandInServer.SetAnswer<GetBookingProcedureSpecialityListRequest>(new LookupListResponse { Entities = new List<LookupHeaderDTO> { new LookupHeaderDTO { Description = "Ortho" }, new LookupHeaderDTO { Description = "ENT" } } });

            var add = (ProcedureAddEditViewModel)Open<IProcedureAddEditViewModel>("ProcedureAddEditView", "?FromFunction=LoanKit");

            Assert.Equal(new[] { "Cardiac", "None" }, add.ChapterList.Select(x => x.Description));
            Assert.Equal(new[] { "ENT", "Ortho" }, add.SpecialityList.Select(x => x.Description));
            // ChapterId starts at the id of the chapter described as None, whatever position that
            // chapter has in the sorted list.
            Assert.Equal(none.Id, add.ChapterId);
        }

        [Fact]
        public void TheClustersAreSearchedAndOneIsLoadedWithItsPacks()
        {
            var cluster = new ProcedureExtraHeaderDTO { Id = Guid.NewGuid(), IsActive = true };
            StandInServer.SetAnswer<SearchProcedureExtraRequest>(new ProcedureExtraSearchResponse { Entities = new List<ProcedureExtraHeaderDTO> { cluster } });
            // The searched cluster is active, and it comes back as the same instance in Results.
            var clusters = (ProcedureExtraManagementViewModel)Open<IProcedureExtraManagementViewModel>("ProcedureExtraManagementView");
            Assert.Same(cluster, clusters.Results.Single());

            StandInServer.SetAnswer<GetProcedureExtraRequest>(new ProcedureExtraResponse { Entity = new ProcedureExtraFullDTO { Id = cluster.Id, PreferredPacks = new List<ProcedureExtraPreferredPackDTO>() } });
            // The cluster's id in the query is sent as the get request's EntityId. The answer
            // carries an empty PreferredPacks list for the screen to load.
            var packs = (ProcedureExtraManagePacksViewModel)Open<IProcedureExtraManagePacksViewModel>("ProcedureExtraManagePacksView", "?id=" + cluster.Id);

            Assert.Equal("Edit Procedure Cluster", packs.Title);
            Assert.Equal(cluster.Id, ScreenKit.Sent<GetProcedureExtraRequest>().Single().EntityId);
        }

        [Fact]
        public void AMultiEditAppliesThePacksPickedToEveryChosenClusterOnceConfirmed()
        {
            var first = Guid.NewGuid();
            var second = Guid.NewGuid();
            // Each id parameter names one cluster the multi-edit will change. Here there are two,
            // and they are sent later in the same order.
            var edit = (ProcedureExtraMultiEditViewModel)Open<IProcedureExtraMultiEditViewModel>("ProcedureExtraMultiEditView", "?id=" + first + "&id=" + second);
            // The search pack view is added so that it records the navigations it receives, which
            // are read later through NavigatedTo.
            var search = _kit.Parts.AddView("ProcedureExtraSearchPackView");
            Assert.False(edit.ConfirmCommand.CanExecute(null));

            // Add preferred navigates to the search view with AddType=AddPreferred. Publishing the
            // pack event then hands PK1 back to the edit as the picked pack.
            edit.AddPreferredCommand.Execute(null);
            var pack = new ProcedureExtraPackDTO { Id = Guid.NewGuid(), Code = "PK1" };
            _kit.Parts.Events.GetEvent<PackProcedureExtraSearchEvent>().Publish(new List<ProcedureExtraPackDTO> { pack });

            Assert.Equal("AddPreferred", search.NavigatedTo.Single().Parameters["AddType"]);
            // ConfirmAnswer is what the confirmation dialog returns. With false, Confirm sends
            // nothing; with true, it sends the save.
            _kit.ConfirmAnswer = false;
            edit.ConfirmCommand.Execute(null);
            Assert.Empty(ScreenKit.Sent<SaveProcedureExtraMultiEditRequest>());

            _kit.ConfirmAnswer = true;
            edit.ConfirmCommand.Execute(null);
            // The save carries both cluster ids in their query order and the one pack, whose
            // Process is AddPreferred to match the add type used.
            var sent = ScreenKit.Sent<SaveProcedureExtraMultiEditRequest>().Single().Entity;
            Assert.Equal(new[] { first, second }, sent.ProcedureExtraIds);
            Assert.Equal(pack.Id, sent.Packs.Single().PackId);
            Assert.Equal(ConsultantPreferenceRequestTypeEnum.AddPreferred, sent.Packs.Single().Process);
        }

        [Fact]
        public void TheModuleSettingsAreReadWithTheirProcessingBandsAndADefaultCompressionOverTheLeadTimeIsRefused()
        {
            var band = new TraySetProcessingBandHeaderDTO { Id = Guid.NewGuid() };
            StandInServer.SetAnswer<GetBookingsModuleSettingsRequest>(new BookingsModuleSettingsResponse
            {
                ModuleSettings = new BookingsModuleSettingsDTO
                {
                    SiteSettings = new SiteSettingsUpdateDTO { Settings = new List<SettingDTO>() },
                    ProcedureLeadTimes = new List<ProcedureLeadTimeDTO>(),
                    TraySetProcessingBands = new List<TraySetProcessingBandHeaderDTO> { band }
                }
            });

            var settings = (BookingModuleSettingsEditViewModel)Open<IBookingModuleSettingsEditViewModel>("BookingModuleSettingsEditView");

            Assert.Equal("Booking Module Settings", settings.Title);
            // The settings are requested for the operator's default site location.
            Assert.Equal(_kit.Parts.Authorization.DefaultSiteLocationId, ScreenKit.Sent<GetBookingsModuleSettingsRequest>().Single().SiteId);
            Assert.Same(band, settings.TraySetProcessingBandList.Single());
            settings.Setting.DefaultLeadTime = 30;
            settings.Setting.DefaultCompressedLeadTime = 45;
            // A compressed lead time of 45 against a default lead time of 30 is refused with the
            // notice Default Lead Times Invalid, and nothing is saved.
            settings.Save();
            Assert.Equal("Default Lead Times Invalid", _kit.Notices.Single().Title);

            // Valid times are saved only by an operator holding one of the screen's edit permissions.
            settings.Setting.DefaultCompressedLeadTime = 30;
            settings.Save();
            Assert.Empty(ScreenKit.Sent<SaveBookingsModuleSettingsRequest>());
        }

        [Fact]
        public void TheAvailabilityChecksAreListedAndOneIsOpenedToBeRanked()
        {
            var check = new AvailabilityCheckHeaderDTO { Id = Guid.NewGuid() };
            StandInServer.SetAnswer<SearchAvailabilityCheckRequest>(new AvailabilityCheckSearchResponse { Entities = new List<AvailabilityCheckHeaderDTO> { check } });
            // The searched check comes back as the same instance in Results.
            var checks = (AvailabilityCheckManagementViewModel)Open<IAvailabilityCheckManagementViewModel>("AvailabilityCheckManagementView");
            Assert.Same(check, checks.Results.Single());

            checks.SelectedResult = check;
            // With a row selected, EditCommand is still refused, because the operator lacks the
            // permission to edit.
            Assert.False(checks.EditCommand.CanExecute(null));

            StandInServer.SetAnswer<GetAvailabilityCheckRequest>(new AvailabilityCheckResponse { Entity = new AvailabilityCheckDTO { Id = check.Id } });
            // The edit screen gets MaxRank=1 and the check's id in its query. The id is sent as
            // the get request's EntityId, and the answered DTO's id reaches Model.
            var edit = (AvailabilityCheckEditViewModel)Open<IAvailabilityCheckEditViewModel>("AvailabilityCheckEditView", "?MaxRank=1&id=" + check.Id);
            Assert.Equal(check.Id, ScreenKit.Sent<GetAvailabilityCheckRequest>().Single().EntityId);
            Assert.Equal(check.Id, edit.Model.Id);
        }
    }
}
