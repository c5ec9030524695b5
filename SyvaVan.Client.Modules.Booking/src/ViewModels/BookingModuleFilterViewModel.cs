/*
 * Holds the booking search filter behind a filter screen. The field properties read and write
 * straight through to the base class's Filter object. InitViewData loads the lookup lists
 * asynchronously and builds fixed option lists, and CreateDefaultFilter sets the workstation's
 * default hospital, site, date, sort and statuses. The multi-select commands run in a set order: a
 * Show method records which list is being edited in _selectedItemEnum, raises one shared
 * InteractionRequest, and on confirmation HandleMultiSelectResponse passes the edited items to the
 * matching Update method. Search turns empty selections into null, and the save and reset commands
 * write or delete one XML file.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Extensions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.Booking.ValueConverters;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Bookings;
using SyvaVan.Common.Utils;
using FilterViewModel = SyvaVan.Client.Infrastructure.ViewModels.EditFilterSearchViewModel<SyvaVan.Common.TransferObjects.Bookings.BookingFilterDTO>;


namespace SyvaVan.Client.Modules.Booking.ViewModels
{
    /// <summary>
    /// Registered with MEF under IBookingModuleFilterViewModel, so code importing that interface
    /// receives this class; the ImportingConstructor below supplies its one dependency.
    /// </summary>
    [Export(typeof(IBookingModuleFilterViewModel))]
    public class BookingModuleFilterViewModel : FilterViewModel, IBookingModuleFilterViewModel
    {
        #region Fields

        /// <summary>
        /// Used only for the processing site location lookup in InitViewData; every other lookup
        /// goes through the base class's DataService.
        /// </summary>
        private readonly ILookupsDataService _lookupsDataService;

        /// <summary>
        /// Each command is created once in the constructor and exposed read-only below. None is
        /// given a CanExecute predicate, so each stays enabled; the Show methods that depend on a
        /// lookup list return without opening a dialog while that list is null.
        /// </summary>
        private readonly DelegateCommand _selectProcedureCodesCommand;
        private readonly DelegateCommand _selectHospitalCommand;
        /// <summary>
        /// Bound to ConfirmSiteLocationSelection rather than straight to the site picker, so an
        /// existing hospital selection is dealt with before the dialog opens.
        /// </summary>
        private readonly DelegateCommand _selectSiteLocationCommand;
        private readonly DelegateCommand _selectConsultantCommand;
        private readonly DelegateCommand _selectAvailabilityStatusesCommand;
        private readonly DelegateCommand _selectBookingStatusesCommand;
        private readonly DelegateCommand _selectProcedureExtraStatusesCommand;
        private readonly DelegateCommand _saveFilterCommand;
        private readonly DelegateCommand _resetSavedFilterCommand;

        /// <summary>
        /// Lookup lists filled by the asynchronous responses in InitViewData. Null means not loaded
        /// yet. The hospital and site lists stay null on a hospital-level workstation, because
        /// their requests are never sent there.
        /// </summary>
        private List<ConsultantListDTO> _consultants;
        private List<ForeignKeyItem> _hospitals;
        private List<ProcedureListDTO> _procedureCodes;
        private List<ForeignKeyItem> _siteLocations;
        /// <summary>
        /// Maps each offered enum value to its display label. Built once in InitViewData, each map
        /// gives the order and text of the items in its dialog. The keys are turned into names for
        /// the items and parsed back into enum values on confirm.
        /// </summary>
        private IDictionary<BookingAvailabilityStatusEnum, string> _availabilityStatuses;
        private IDictionary<BookingStatusEnum, string> _bookingStatuses;
        private IDictionary<BookingProcedureExtraStatusEnum, string> _procedureExtraStatuses;

        /// <summary>
        /// Identifies which filter list the open multi-select dialog is editing. Each Show method
        /// stores one of these values in _selectedItemEnum, and HandleMultiSelectResponse reads it
        /// back.
        /// </summary>
        private enum MultiSelectEnum
        {
            ProcedureCodes,
            Hospital,
            Consultant,
            AvailabilityStatuses,
            BookingStatuses,
            ProcedureExtraStatuses,
            SiteLocation
        }

        /// <summary>
        /// Holds the first member, ProcedureCodes, until a Show method runs.
        /// </summary>
        private MultiSelectEnum _selectedItemEnum;

        /// <summary>
        /// Raised by ShowMultiSelect. The view reaches it through SelectedItemRequest and hands
        /// back the same Confirmation, with Confirmed set and its Content list edited.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _selectedItemRequest;

        /// <summary>
        /// Sort choices for the grid. Each entry pairs display text with a DisplayOrderEnum, and
        /// InitViewData fills the list only while it is null.
        /// </summary>
        private ObservableCollection<GridDisplayOrderOption> _gridDisplaySortOrderList;
        #endregion


        /// <summary>
        /// Stores the service and builds the interaction request and all nine commands. No data is
        /// loaded here; lookups and option lists wait for InitViewData.
        /// </summary>
        [ImportingConstructor]
        public BookingModuleFilterViewModel(ILookupsDataService lookupsDataService)
        {
            _lookupsDataService = lookupsDataService;
            _selectedItemRequest = new InteractionRequest<Confirmation>();
            _selectProcedureCodesCommand = new DelegateCommand(ShowProcedureCodeSelection);
            _selectHospitalCommand = new DelegateCommand(ShowHospitalSelection);
            _selectSiteLocationCommand = new DelegateCommand(ConfirmSiteLocationSelection);
            _selectConsultantCommand = new DelegateCommand(ShowConsultantSelection);
            _selectAvailabilityStatusesCommand = new DelegateCommand(ShowAvailabilityStatusSelection);
            _selectBookingStatusesCommand = new DelegateCommand(ShowBookingStatusSelection);
            _selectProcedureExtraStatusesCommand = new DelegateCommand(ShowProcedureExtraStatusSelection);
            _saveFilterCommand = new DelegateCommand(SaveFilter);
            _resetSavedFilterCommand = new DelegateCommand(ResetSavedFilter);
        }

        #region BoundCommands

        /// <summary>
        /// Each getter returns the same command instance every time, typed as ICommand for binding.
        /// </summary>
        public ICommand SelectProcedureCodesCommand { get { return _selectProcedureCodesCommand; } }
        public ICommand SelectHospitalCommand { get { return _selectHospitalCommand; } }
        public ICommand SelectSiteLocationCommand { get { return _selectSiteLocationCommand; } }
        public ICommand SelectConsultantCommand { get { return _selectConsultantCommand; } }
        public ICommand SelectAvailabilityStatusesCommand { get { return _selectAvailabilityStatusesCommand; } }
        public ICommand SelectBookingStatusesCommand { get { return _selectBookingStatusesCommand; } }
        public ICommand SelectProcedureExtraStatusesCommand { get { return _selectProcedureExtraStatusesCommand; } }
        public ICommand SaveFilterCommand { get { return _saveFilterCommand; } }
        public ICommand ResetSavedFilterCommand { get { return _resetSavedFilterCommand; } }

        #endregion


        #region Field Visibility

        public bool ShowHospitalFilter
        {
            // The hospital selector appears only for site-level workstations, those without a
            // workstation hospital.
            get { return !AuthorizationService.WorkstationHospitalId.HasValue; }
        }

        public bool ShowSiteLocationFilter
        {
            // The site selector additionally needs a multi-site install.
            get { return !AuthorizationService.WorkstationHospitalId.HasValue && AuthorizationService.IsMultiSite; }
        }

        #endregion


        #region Properties

        /// <summary>
        /// Each text, date and paging property below works the same way. It reads and writes
        /// straight through to the Filter owned by the base class, so there is no separate copy to
        /// keep in step. The getters dereference Filter, so Filter must exist before the view
        /// binds.
        /// </summary>
        public string AppointmentRef
        {
            get { return Filter.AppointmentRef; }
            set
            {
                if (Filter.AppointmentRef != value)
                {
                    Filter.AppointmentRef = value;
                    // The lambda form takes the property name from the expression, so renaming the
                    // property keeps the notification in step.
                    RaisePropertyChanged(() => AppointmentRef);
                }
            }
        }

        public string PreferredPackCode
        {
            get { return Filter.PreferredPackCode; }
            set
            {
                if (Filter.PreferredPackCode != value)
                {
                    Filter.PreferredPackCode = value;
                    RaisePropertyChanged(() => PreferredPackCode);
                }
            }
        }

        public string AllocatedPackCode
        {
            get { return Filter.AllocatedPackCode; }
            set
            {
                if (Filter.AllocatedPackCode != value)
                {
                    Filter.AllocatedPackCode = value;
                    RaisePropertyChanged(() => AllocatedPackCode);
                }
            }
        }

        /// <summary>
        /// The created-date pair stays DateTime? in the filter, unlike the appointment dates, so no
        /// offset conversion happens here.
        /// </summary>
        public DateTime? CreatedDateTo
        {
            get { return Filter.CreatedDateTo; }
            set
            {
                if (Filter.CreatedDateTo != value)
                {
                    Filter.CreatedDateTo = value;
                    RaisePropertyChanged(() => CreatedDateTo);
                }
            }
        }

        public DateTime? CreatedDateFrom
        {
            get { return Filter.CreatedDateFrom; }
            set
            {
                if (Filter.CreatedDateFrom != value)
                {
                    Filter.CreatedDateFrom = value;
                    RaisePropertyChanged(() => CreatedDateFrom);
                }
            }
        }

        public DateTime? AppointmentDateStartFrom
        {
            // The filter stores DateTimeOffset. The view gets its DateTime part as stored, with no
            // conversion to local time. The setter converts the DateTime back implicitly, using
            // the machine's local offset.
            get { return Filter.AppointmentDateStartFrom == null ? (DateTime?)null : Filter.AppointmentDateStartFrom.Value.DateTime; }
            // The comparison lifts value to DateTimeOffset? using the local offset and compares
            // instants. For example, with a stored 09:00+00:00 (09:00 UTC) and a view value of
            // 09:00 on a machine at +01:00 (08:00 UTC), the two differ, so the filter is rewritten
            // with the local offset and the change is raised.
            set
            {
                if (Filter.AppointmentDateStartFrom != value)
                {
                    Filter.AppointmentDateStartFrom = value;
                    RaisePropertyChanged(() => AppointmentDateStartFrom);
                }
            }
        }

        /// <summary>
        /// Uses the same DateTimeOffset-to-DateTime mapping as AppointmentDateStartFrom, in both
        /// the getter and the setter.
        /// </summary>
        public DateTime? AppointmentDateStartTo
        {
            get { return Filter.AppointmentDateStartTo == null ? (DateTime?)null : Filter.AppointmentDateStartTo.Value.DateTime; }
            set
            {
                if (Filter.AppointmentDateStartTo != value)
                {
                    Filter.AppointmentDateStartTo = value;
                    RaisePropertyChanged(() => AppointmentDateStartTo);
                }
            }
        }

        /// <summary>
        /// CreateDefaultFilter assigns a local midnight to this field, so a new default filter
        /// reads back here as midnight of the next day.
        /// </summary>
        public DateTime? AppointmentDateEndFrom
        {
            get { return Filter.AppointmentDateEndFrom == null ? (DateTime?)null : Filter.AppointmentDateEndFrom.Value.DateTime; }
            set
            {
                if (Filter.AppointmentDateEndFrom != value)
                {
                    Filter.AppointmentDateEndFrom = value;
                    RaisePropertyChanged(() => AppointmentDateEndFrom);
                }
            }
        }

        public DateTime? AppointmentDateEndTo
        {
            get { return Filter.AppointmentDateEndTo == null ? (DateTime?)null : Filter.AppointmentDateEndTo.Value.DateTime; }
            set
            {
                if (Filter.AppointmentDateEndTo != value)
                {
                    Filter.AppointmentDateEndTo = value;
                    RaisePropertyChanged(() => AppointmentDateEndTo);
                }
            }
        }

        /// <summary>
        /// Bound to the selected entry of GridDisplaySortOrderList. IsSkipFilterChangeCheck matches
        /// this name as a literal string, so renaming this property would bring sort-only changes
        /// back into the change check.
        /// </summary>
        public DisplayOrderEnum GridDisplaySortOrder
        {
            get { return Filter.GridDisplaySortOrder; }
            set
            {
                if (Filter.GridDisplaySortOrder != value)
                {
                    Filter.GridDisplaySortOrder = value; 
                    RaisePropertyChanged(() => GridDisplaySortOrder);
                }
            }
        }
        /// <summary>
        /// Exposes the filter's PageSize under another name. No bound is enforced here, so any int
        /// the view supplies, including zero or a negative value, reaches the filter unchanged.
        /// </summary>
        public int MaximumRecordsPerPage
        {
            get { return Filter.PageSize; }
            set
            {
                if (Filter.PageSize != value)
                {
                    Filter.PageSize = value;
                    RaisePropertyChanged(() => MaximumRecordsPerPage);
                }
            }
        }

        /// <summary>
        /// The list can be replaced from outside, and InitViewData keeps a list assigned before it
        /// runs, because it builds its own only when the field is null.
        /// </summary>
        public ObservableCollection<GridDisplayOrderOption> GridDisplaySortOrderList
        {
            get { return _gridDisplaySortOrderList; }
            set
            {
                if (_gridDisplaySortOrderList != value)
                {
                    _gridDisplaySortOrderList = value;
                    RaisePropertyChanged(() => GridDisplaySortOrderList);
                }
            }
        }
        #endregion


        #region Overrides

        /// <summary>
        /// Fixed heading text for the view.
        /// </summary>
        public string Title
        {
            get { return "Booking Filter"; }
        }

        /// <summary>
        /// Calls the base first and then sends two lookup requests, or four on a site-level
        /// workstation. Their callbacks may finish in any order and after this method returns. It
        /// then builds the status maps and the sort list, which need no server call.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();

            // These lookups are asynchronous. The resulting lists stay null until each response
            // arrives, and until then their selection commands show no dialog.
            DataService.DispatchRequest<GetAllConsultantForHospitalRequest, ConsultantListResponse>(
                new GetAllConsultantForHospitalRequest { HospitalId = AuthorizationService.WorkstationHospitalId },
                response =>
                {
                    // Consultants are ordered by last name, then first name, to match how they
                    // appear in the picker.
                    _consultants = new List<ConsultantListDTO>(response.Entities.OrderBy(x => x.LastName).ThenBy(x => x.FirstName));
                });

            // Procedures are sorted by Description, while the picker labels each one with
            // CodeAndDescription.
            DataService.DispatchRequest<GetAllProcedureAtHospitalRequest, ProcedureListResponse>(
                new GetAllProcedureAtHospitalRequest { HospitalId = AuthorizationService.WorkstationHospitalId },
                response =>
                {
                    _procedureCodes = new List<ProcedureListDTO>(response.Entities.OrderBy(x => x.Description));
                });

            // Hospital and site lists are loaded only for site-level workstations, the only case
            // in which their selectors are visible. Their Show commands depend on these lists
            // being loaded.
            if (!AuthorizationService.WorkstationHospitalId.HasValue)
            {
                // Sent with no hospital id. The response replaces _hospitals each time
                // InitViewData runs on a site-level workstation.
                DataService.DispatchRequest<GetAllHosptialBySiteRequest, HospitalListResponse>(
                    new GetAllHosptialBySiteRequest(),
                    response =>
                    {
                        // Hospitals are sorted by Description, the same text their picker shows.
                        _hospitals = new List<ForeignKeyItem>(response.Entities.OrderBy(x => x.Description));
                    });

                // The false argument is passed through to the lookups service unchanged. The
                // callback sorts the returned sites by Description before storing them.
                _lookupsDataService.GetAllProcessingSiteLocations(list =>
                {
                    _siteLocations = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
                }, false);
            }

            // The status maps and sort options are built only once, so later calls to InitViewData
            // keep the same instances.
            if (_availabilityStatuses == null)
            {
                // Labels come from BookingAvailabilityStatusConverter, so the dialog shows the
                // text that converter produces. Only these six values are offered, so an enum
                // member not listed here cannot be ticked in the dialog.
                var converter = new BookingAvailabilityStatusConverter();
                _availabilityStatuses = new Dictionary<BookingAvailabilityStatusEnum, string>
                {
                    { BookingAvailabilityStatusEnum.Available, converter.Convert(BookingAvailabilityStatusEnum.Available, typeof(string), null, null).ToString() },
                    { BookingAvailabilityStatusEnum.Cancelled, converter.Convert(BookingAvailabilityStatusEnum.Cancelled, typeof(string), null, null).ToString() },
                    { BookingAvailabilityStatusEnum.Locked, converter.Convert(BookingAvailabilityStatusEnum.Locked, typeof(string), null, null).ToString() },
                    { BookingAvailabilityStatusEnum.Reserved, converter.Convert(BookingAvailabilityStatusEnum.Reserved, typeof(string), null, null).ToString() },
                    { BookingAvailabilityStatusEnum.Working, converter.Convert(BookingAvailabilityStatusEnum.Working, typeof(string), null, null).ToString() },
                    { BookingAvailabilityStatusEnum.Wip, converter.Convert(BookingAvailabilityStatusEnum.Wip, typeof(string), null, null).ToString() }
                };
            }

            if (_bookingStatuses == null)
            {
                // All eight statuses are offered, including the three that the default filter
                // leaves out, so the user can tick those back in.
                var converter = new BookingStatusConverter();
                _bookingStatuses = new Dictionary<BookingStatusEnum, string>
                {
                    { BookingStatusEnum.Arrived, converter.Convert(BookingStatusEnum.Arrived, typeof(string), null, null).ToString() },
                    { BookingStatusEnum.DoNotUse, converter.Convert(BookingStatusEnum.DoNotUse, typeof(string), null, null).ToString() },
                    { BookingStatusEnum.UnableToClamp, converter.Convert(BookingStatusEnum.UnableToClamp, typeof(string), null, null).ToString() },
                    { BookingStatusEnum.OutDated, converter.Convert(BookingStatusEnum.OutDated, typeof(string), null, null).ToString() },
                    { BookingStatusEnum.Drafted, converter.Convert(BookingStatusEnum.Drafted, typeof(string), null, null).ToString() },
                    { BookingStatusEnum.Final, converter.Convert(BookingStatusEnum.Final, typeof(string), null, null).ToString() },
                    { BookingStatusEnum.Open, converter.Convert(BookingStatusEnum.Open, typeof(string), null, null).ToString() },
                    { BookingStatusEnum.Wip, converter.Convert(BookingStatusEnum.Wip, typeof(string), null, null).ToString() }
                };
            }

            if(_procedureExtraStatuses == null)
            {
                // Text comes from the tooltip converter. NonProcedureSpecificImplants gets a fixed
                // label instead of going through it.
                var converter = new ProcedureExtraStatusToolTipStringConverter();
                _procedureExtraStatuses = new Dictionary<BookingProcedureExtraStatusEnum, string>
                {
                    { BookingProcedureExtraStatusEnum.Engraveable, converter.Convert(BookingProcedureExtraStatusEnum.Engraveable, typeof(string), null, null).ToString() },
                    { BookingProcedureExtraStatusEnum.ElectronicInstruments, converter.Convert(BookingProcedureExtraStatusEnum.ElectronicInstruments, typeof(string), null, null).ToString() },
                    { BookingProcedureExtraStatusEnum.NonSterilised, converter.Convert(BookingProcedureExtraStatusEnum.NonSterilised, typeof(string), null, null).ToString() },
                    { BookingProcedureExtraStatusEnum.Reduced, converter.Convert(BookingProcedureExtraStatusEnum.Reduced, typeof(string), null, null).ToString() },
                    { BookingProcedureExtraStatusEnum.StackableSets, converter.Convert(BookingProcedureExtraStatusEnum.StackableSets, typeof(string), null, null).ToString() },
                    { BookingProcedureExtraStatusEnum.NonProcedureSpecificImplants, "None Associated With Preference" }
                };
            }

            if (_gridDisplaySortOrderList == null)
            {
                // Entries appear in the order they are added here. The first one matches the sort
                // order that CreateDefaultFilter sets.
                _gridDisplaySortOrderList = new ObservableCollection<GridDisplayOrderOption>();

                _gridDisplaySortOrderList.Add(new GridDisplayOrderOption { Description = "Appointment Start Date - Latest First", DisplayOrder = DisplayOrderEnum.AppointmentStartDateLatestFirst });
                _gridDisplaySortOrderList.Add(new GridDisplayOrderOption { Description = "Appointment Start Date - Oldest First", DisplayOrder = DisplayOrderEnum.AppointmentStartDateOldestFirst });
                _gridDisplaySortOrderList.Add(new GridDisplayOrderOption { Description = "Record Creation Date - Latest First", DisplayOrder = DisplayOrderEnum.RecordCreationDateLatestFirst });
                _gridDisplaySortOrderList.Add(new GridDisplayOrderOption { Description = "Record Creation Date - Oldest First", DisplayOrder = DisplayOrderEnum.RecordCreationDateOldestFirst });
            }
        }

        /// <summary>
        /// Lets the base build a fresh filter, then sets the hospital, site, date, sort and status
        /// fields before passing it to the caller's callback. Once the base call returns, the
        /// current Filter is cloned into OriginalFilter, which serves as the unchanged baseline.
        /// </summary>
        protected override void CreateDefaultFilter(Action<BookingFilterDTO> callback)
        {
            base.CreateDefaultFilter(delegate(BookingFilterDTO filter)
            {
                // Site locations are cleared first, so they are set only on the multi-site branch
                // below. A hospital-level workstation never gets a default site filter.
                filter.SiteLocationIds = null;
                #region When Workstation is set at the Hospital Level

                if (AuthorizationService.WorkstationHospitalId.HasValue)
                {
                    // A hospital-level workstation is pinned to its own hospital. The hospital
                    // selector is hidden in that case, as ShowHospitalFilter shows.
                    filter.HospitalIds = new List<Guid> { AuthorizationService.WorkstationHospitalId.Value };
                }
                #endregion

                #region When Workstation is set at the Site Level

                else
                {
                    // The default at site level never restricts by hospital, whatever the
                    // multi-site setting.
                    filter.HospitalIds = null;

                    if (AuthorizationService.IsMultiSite)
                    {
                        // At site level on a multi-site install, the default narrows to the user's
                        // default site. Hospitals stay null, so they do not override it.
                        filter.SiteLocationIds = new List<Guid> { AuthorizationService.DefaultSiteLocationId };
                    }
                }
                #endregion
                // By default only bookings whose appointment ends from tomorrow onwards are
                // listed. For example, on the 10th at 15:30 this is midnight at the start of the
                // 11th, in local time.
                filter.AppointmentDateEndFrom = DateTime.Now.Date.AddDays(1);
                // Matches the first entry that InitViewData adds to GridDisplaySortOrderList.
                filter.GridDisplaySortOrder = DisplayOrderEnum.AppointmentStartDateLatestFirst;   

                filter.BookingStatuses = new List<BookingStatusEnum>();
                // These three statuses are the only ones left out of the default selection.
                var notAvailableStatuses = new List<BookingStatusEnum>
                {
                    BookingStatusEnum.DoNotUse,
                    BookingStatusEnum.OutDated,
                    BookingStatusEnum.UnableToClamp
                };
                // The default booking-status selection is every BookingStatusEnum value except
                // DoNotUse, OutDated and UnableToClamp. Any status added to the enum later joins
                // the default filter automatically. The empty list assigned just above is always
                // replaced here.
                filter.BookingStatuses = Enum.GetValues(typeof(BookingStatusEnum)).Cast<BookingStatusEnum>().Except(notAvailableStatuses).ToList();
                // The caller decides what to do with the filter; ResetSavedFilter assigns it to
                // Filter.
                callback(filter);
            });

            // OriginalFilter is cloned right after the base call returns, so it matches the new
            // Filter only if the base invokes the delegate and the callback assigns Filter
            // synchronously. If the default filter were built asynchronously, this snapshot would
            // capture the previous filter instead.
            OriginalFilter = (BookingFilterDTO)Filter.Clone();
        }

        protected override bool IsSkipFilterChangeCheck(string filterPropertyName)
        {
            // Changing only the sort order is excluded from the filter-changed check. Re-sorting
            // alone is not treated as an edited filter.
            if(filterPropertyName == "GridDisplaySortOrder")
                return true;

            // Any other property name falls back to the base rule.
            return base.IsSkipFilterChangeCheck(filterPropertyName);
        }

        protected override void Search()
        {
            // Empty selections become null before searching, so a list with nothing ticked means
            // no restriction rather than matching nothing. Lists that still have items are left
            // untouched.
            ResetMultiSiteLists(false);

            // The base runs the query with the normalised Filter.
            base.Search();
        }

        protected override void OnViewActivated()
        {
            base.OnViewActivated();
            // This tells the session that the booking filter is the active screen. Deactivation
            // publishes Other before the base runs, the reverse of the order used on activation.
            this.EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.BookingFilter);
        }

        protected override void OnViewDeactivated()
        {
            this.EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.Other);
            base.OnViewDeactivated();
        }
        #endregion


        #region Selected Item Request

        /// <summary>
        /// Exposed as IInteractionRequest for the view's interaction trigger. Every dialog raised
        /// through it carries a List of SelectedItemViewModel as its Content.
        /// </summary>
        public IInteractionRequest SelectedItemRequest
        {
            get { return _selectedItemRequest; }
        }

        /// <summary>
        /// The same list object goes out as Content and is read back from the returned
        /// confirmation. The Update methods then read IsSelected from those items, so the dialog
        /// must change the items in place.
        /// </summary>
        private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
        {
            _selectedItemRequest.Raise(
                new Confirmation { Title = title, Content = content },
                confirmation =>
                {
                    // A cancelled dialog leaves the filter unchanged.
                    if (confirmation.Confirmed)
                    {
                        HandleMultiSelectResponse((List<SelectedItemViewModel>)confirmation.Content);
                    }
                }
            );
        }

        /// <summary>
        /// Each case passes the whole list, ticked and unticked items alike, to its Update method,
        /// which keeps only the ticked ids or names.
        /// </summary>
        private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
        {
            // _selectedItemEnum is set by the matching Show method just before the dialog is
            // raised. Only one multi-select dialog should be open at a time, or a response would
            // be routed to the wrong list.
            switch (_selectedItemEnum)
            {
                case MultiSelectEnum.ProcedureCodes:
                    UpdateProcedureCodesFilter(response);
                    break;
                case MultiSelectEnum.Hospital:
                    UpdateHospitalFilter(response);
                    break;
                case MultiSelectEnum.SiteLocation:
                    UpdateSiteLocationFilter(response);
                    break;
                case MultiSelectEnum.Consultant:
                    UpdateConsultantFilter(response);
                    break;
                case MultiSelectEnum.AvailabilityStatuses:
                    UpdateAvailabilityStatusesFilter(response);
                    break;
                case MultiSelectEnum.BookingStatuses:
                    UpdateBookingStatusesFilter(response);
                    break;
                case MultiSelectEnum.ProcedureExtraStatuses:
                    UpdateProcedureExtraStatusesFilter(response);
                    break;
            }
        }

        #endregion


        #region Multi Site Lists

        /// <summary>
        /// Search calls this with false to turn empty lists into null. With true, all seven
        /// multi-select lists are set to null. A null Filter leaves nothing to change.
        /// </summary>
        private void ResetMultiSiteLists(bool fullReset)
        {
            if (Filter == null)
                return;

            // A full reset drops every multi-select restriction, including the workstation's
            // default hospital or site.
            if (fullReset)
            {
                Filter.ProcedureIds = null;
                Filter.HospitalIds = null;
                Filter.ConsultantIds = null;
                Filter.AvailabilityStatuses = null;
                Filter.BookingStatuses = null;
                Filter.ProcedureExtraStatuses = null;
                Filter.SiteLocationIds = null;
            }
            else
            {
                // For example, ProcedureIds left as an empty list by a dialog confirmed with
                // nothing ticked becomes null here, while a list holding one id is left untouched.
                if (Filter.ProcedureIds != null && Filter.ProcedureIds.Count == 0)
                {
                    Filter.ProcedureIds = null;
                }
                if (Filter.HospitalIds != null && Filter.HospitalIds.Count == 0)
                {
                    Filter.HospitalIds = null;
                }
                if (Filter.ConsultantIds != null && Filter.ConsultantIds.Count == 0)
                {
                    Filter.ConsultantIds = null;
                }
                if (Filter.AvailabilityStatuses != null && Filter.AvailabilityStatuses.Count == 0)
                {
                    Filter.AvailabilityStatuses = null;
                }
                if (Filter.BookingStatuses != null && Filter.BookingStatuses.Count == 0)
                {
                    Filter.BookingStatuses = null;
                }
                if (Filter.ProcedureExtraStatuses != null && Filter.ProcedureExtraStatuses.Count == 0)
                {
                    Filter.ProcedureExtraStatuses = null;
                }
                if (Filter.SiteLocationIds != null && Filter.SiteLocationIds.Count == 0)
                {
                    Filter.SiteLocationIds = null;
                }
            }
        }

        /// <summary>
        /// fieldId must match the DTO property name exactly. Any unknown value is ignored without
        /// an error.
        /// </summary>
        protected override void ClearMultiSelection(string fieldId)
        {
            // Each case nulls one list and raises its matching Is...Selected flag so bound
            // indicators refresh. Besides the base class, UpdateHospitalFilter and
            // ConfirmSiteLocationSelection call this directly with literal names.
            switch (fieldId)
            {
                case "ProcedureIds":
                    Filter.ProcedureIds = null;
                    RaisePropertyChanged<bool>(() => IsProcedureCodeSelected);
                    break;
                case "HospitalIds":
                    Filter.HospitalIds = null;
                    RaisePropertyChanged<bool>(() => IsHospitalSelected);
                    break;
                case "ConsultantIds":
                    Filter.ConsultantIds = null;
                    RaisePropertyChanged<bool>(() => IsConsultantSelected);
                    break;
                case "AvailabilityStatuses":
                    Filter.AvailabilityStatuses = null;
                    RaisePropertyChanged<bool>(() => IsAvailabilityStatusSelected);
                    break;
                case "BookingStatuses":
                    Filter.BookingStatuses = null;
                    RaisePropertyChanged<bool>(() => IsBookingStatusSelected);
                    break;
                case "ProcedureExtraStatuses":
                    Filter.ProcedureExtraStatuses = null;
                    RaisePropertyChanged<bool>(() => IsProcedureExtraStatusSelected);
                    break;
                case "SiteLocationIds":
                    Filter.SiteLocationIds = null;
                    RaisePropertyChanged<bool>(() => IsSiteLocationSelected);
                    break;
            }
        }

        #region Procedure Code

        /// <summary>
        /// Builds one item per loaded procedure, then ticks those whose Id is already in
        /// Filter.ProcedureIds. A filter id with no matching procedure is not shown, and it is
        /// dropped on confirm, because the Update method rebuilds the list from the ticked items
        /// only.
        /// </summary>
        private void ShowProcedureCodeSelection()
        {
            _selectedItemEnum = MultiSelectEnum.ProcedureCodes;
            var content = new List<SelectedItemViewModel>();

            if (_procedureCodes == null) return;
            foreach (var code in _procedureCodes)
            {
                content.Add(new SelectedItemViewModel(code.CodeAndDescription, code.Id, true));
            }

            if (Filter != null && Filter.ProcedureIds != null)
            {
                foreach (var item in content.Where(x => Filter.ProcedureIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Procedure Code");
        }

        private void UpdateProcedureCodesFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Confirming with nothing ticked stores an empty list. Search later turns it into
                // null, meaning no restriction.
                Filter.ProcedureIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                // Raised by hand because IsProcedureCodeSelected has no setter and is computed
                // from Filter.
                RaisePropertyChanged<bool>(() => IsProcedureCodeSelected);
            }
        }

        /// <summary>
        /// True only for a non-null list with at least one entry; null and empty both count as not
        /// selected.
        /// </summary>
        public bool IsProcedureCodeSelected
        {
            get { return Filter.ProcedureIds != null && Filter.ProcedureIds.Count > 0; }
        }

        #endregion


        #region Hospital

        /// <summary>
        /// Works like ShowProcedureCodeSelection, but with the hospital lookup, which is loaded
        /// only on site-level workstations. On a hospital-level workstation no dialog opens.
        /// </summary>
        private void ShowHospitalSelection()
        {
            _selectedItemEnum = MultiSelectEnum.Hospital;
            var content = new List<SelectedItemViewModel>();

            if (_hospitals == null) return;
            foreach (var hospital in _hospitals)
            {
                content.Add(new SelectedItemViewModel(hospital.Description, hospital.Id, true));
            }

            if (Filter != null && Filter.HospitalIds != null)
            {
                foreach (var item in content.Where(x => Filter.HospitalIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Hospital");
        }

        private void UpdateHospitalFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // For example, ticking two hospitals stores their two ids and then clears
                // SiteLocationIds. Ticking none stores an empty list and leaves any site selection
                // in place.
                Filter.HospitalIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged<bool>(() => IsHospitalSelected);

                // Hospitals override site locations, as the confirmation message in
                // ConfirmSiteLocationSelection states. Picking any hospital therefore clears the
                // site selection so the two never conflict.
                if (IsHospitalSelected)
                {
                    ClearMultiSelection("SiteLocationIds");
                }
            }
        }

        public bool IsHospitalSelected
        {
            get { return Filter.HospitalIds != null && Filter.HospitalIds.Count > 0; }
        }

        #endregion


        #region Site Location

        private void ConfirmSiteLocationSelection()
        {
            // Choosing sites while hospitals are set first asks the user to clear the hospitals.
            // If they cancel, the site picker is not shown.
            if (IsHospitalSelected)
            {
                // The {0} placeholder is filled with Environment.NewLine twice, which leaves a
                // blank line between the two sentences.
                var msg = string.Format("Hospitals have already been selected for this filter and will override any site location selected.{0}{0}Do you want to clear the hospitals?", Environment.NewLine);
                RaiseConfirmInteractionRequest("Hospitals Already Selected", msg, "Clear", "Cancel", confirmed =>
                {
                    if (confirmed)
                    {
                        // Hospitals are cleared before the site picker opens. If the site dialog
                        // is then cancelled, the hospitals stay cleared.
                        ClearMultiSelection("HospitalIds");
                        ShowSiteLocationSelection();
                    }
                });
            }
            else
            {
                ShowSiteLocationSelection();
            }
        }

        /// <summary>
        /// Uses the SelectedItemViewModel constructor that takes the ForeignKeyItem itself. The
        /// item's Id is what gets matched against SiteLocationIds.
        /// </summary>
        private void ShowSiteLocationSelection()
        {
            _selectedItemEnum = MultiSelectEnum.SiteLocation;
            var content = new List<SelectedItemViewModel>();

            if (_siteLocations == null) return;
            foreach (var site in _siteLocations)
            {
                content.Add(new SelectedItemViewModel(site));
            }

            if (Filter != null && Filter.SiteLocationIds != null)
            {
                foreach (var item in content.Where(x => Filter.SiteLocationIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Site Location");
        }

        private void UpdateSiteLocationFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Picking sites does not touch hospitals here, because
                // ConfirmSiteLocationSelection dealt with them before the dialog opened.
                Filter.SiteLocationIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged<bool>(() => IsSiteLocationSelected);
            }
        }

        public bool IsSiteLocationSelected
        {
            get { return Filter.SiteLocationIds != null && Filter.SiteLocationIds.Count > 0; }
        }

        #endregion


        #region Consultant

        /// <summary>
        /// Consultants keep their loaded order, last name then first name, and are labelled by
        /// DisplayName.
        /// </summary>
        private void ShowConsultantSelection()
        {
            _selectedItemEnum = MultiSelectEnum.Consultant;
            var content = new List<SelectedItemViewModel>();

            if (_consultants == null) return;
            foreach (var consultant in _consultants)
            {
                content.Add(new SelectedItemViewModel(consultant.DisplayName, consultant.Id, true));
            }

            if (Filter != null && Filter.ConsultantIds != null)
            {
                foreach (var item in content.Where(x => Filter.ConsultantIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Consultant");
        }

        private void UpdateConsultantFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.ConsultantIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged<bool>(() => IsConsultantSelected);
            }
        }

        public bool IsConsultantSelected
        {
            get { return Filter.ConsultantIds != null && Filter.ConsultantIds.Count > 0; }
        }

        #endregion


        #region AvailabilityStatus

        private void ShowAvailabilityStatusSelection()
        {
            _selectedItemEnum = MultiSelectEnum.AvailabilityStatuses;
            var content = new List<SelectedItemViewModel>();

            foreach (var item in _availabilityStatuses)
            {
                // Status items carry the enum name as their Name. That name is parsed back into
                // the enum in the matching Update method, so the name format must survive the
                // round trip.
                content.Add(new SelectedItemViewModel(item.Value, item.Key.ToString(), true));
            }

            if (Filter != null && Filter.AvailabilityStatuses != null)
            {
                // The current selection is matched by enum name, not by value.
                foreach (var item in content.Where(x => Filter.AvailabilityStatuses.Any(avs => avs.ToString() == x.Name)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Availability Status");
        }

        private void UpdateAvailabilityStatusesFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Each ticked Name is given to EnumUtils.Parse. The Show method built that Name
                // from the enum key, for example "Locked" for
                // BookingAvailabilityStatusEnum.Locked.
                Filter.AvailabilityStatuses = response.Where(x => x.IsSelected).Select(x => EnumUtils.Parse<BookingAvailabilityStatusEnum>(x.Name)).ToList();
                RaisePropertyChanged<bool>(() => IsAvailabilityStatusSelected);
            }
        }

        public bool IsAvailabilityStatusSelected
        {
            get { return Filter.AvailabilityStatuses != null && Filter.AvailabilityStatuses.Count > 0; }
        }

        #endregion


        #region Booking Status

        /// <summary>
        /// Uses the same name-based round trip as the availability statuses.
        /// </summary>
        private void ShowBookingStatusSelection()
        {
            _selectedItemEnum = MultiSelectEnum.BookingStatuses;
            var content = new List<SelectedItemViewModel>();

            foreach (var item in _bookingStatuses)
            {
                content.Add(new SelectedItemViewModel(item.Value, item.Key.ToString(), true));
            }

            // Statuses already in the filter start ticked. After a default filter, DoNotUse,
            // OutDated and UnableToClamp start unticked unless the user has added them.
            if (Filter != null && Filter.BookingStatuses != null)
            {
                foreach (var item in content.Where(x => Filter.BookingStatuses.Any(avs => avs.ToString() == x.Name)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Booking Status");
        }

        private void UpdateBookingStatusesFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Confirming with nothing ticked stores an empty list, which Search turns into
                // null. That means no status restriction at all, unlike the default, which leaves
                // three statuses out.
                Filter.BookingStatuses = response.Where(x => x.IsSelected).Select(x => EnumUtils.Parse<BookingStatusEnum>(x.Name)).ToList();
                RaisePropertyChanged<bool>(() => IsBookingStatusSelected);
            }
        }

        public bool IsBookingStatusSelected
        {
            get { return Filter.BookingStatuses != null && Filter.BookingStatuses.Count > 0; }
        }

        #endregion


        #region Procedure Extra Status

        /// <summary>
        /// Builds its items from the extra-status map. The dialog title calls these cluster
        /// statuses.
        /// </summary>
        private void ShowProcedureExtraStatusSelection()
        {
            _selectedItemEnum = MultiSelectEnum.ProcedureExtraStatuses;
            var content = new List<SelectedItemViewModel>();

            foreach (var item in _procedureExtraStatuses)
            {
                content.Add(new SelectedItemViewModel(item.Value, item.Key.ToString(), true));
            }

            if (Filter != null && Filter.ProcedureExtraStatuses != null)
            {
                foreach (var item in content.Where(x => Filter.ProcedureExtraStatuses.Any(pe => pe.ToString() == x.Name)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Cluster Status");
        }

        private void UpdateProcedureExtraStatusesFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.ProcedureExtraStatuses = response.Where(x => x.IsSelected).Select(x => EnumUtils.Parse<BookingProcedureExtraStatusEnum>(x.Name)).ToList();
                RaisePropertyChanged<bool>(() => IsProcedureExtraStatusSelected);
            }
        }

        public bool IsProcedureExtraStatusSelected
        {
            get { return Filter.ProcedureExtraStatuses != null && Filter.ProcedureExtraStatuses.Count > 0; }
        }
        #endregion
        #endregion


        #region Save & Reset Filter

        /// <summary>
        /// SaveFilter and ResetSavedFilter are the handlers behind the two save and reset commands,
        /// and both work on the single file that GetFilePath names.
        /// </summary>
        private void SaveFilter()
        {
            SerializeSaveFilterData();
        }

        private void ResetSavedFilter()
        {
            // The filter is reset to the workstation default before the saved file is removed. If
            // removal fails, the on-screen filter has still been reset.
            CreateDefaultFilter(filter => Filter = filter);
            // Removal reports only when a file existed, so resetting with no saved file shows no
            // removal message.
            RemoveSaveFilterData();
        }
        #endregion


        #region Save & Reset Support

        /// <summary>
        /// Appends a backslash and a fixed file name to the base core path. For example, a core
        /// path of C:\Data gives C:\Data\BookingFilterData.xml.
        /// </summary>
        private string GetFilePath()
        {
            return GetCoreFilePath() + @"\BookingFilterData.xml";
        }

        private void SerializeSaveFilterData()
        {
            // The new instance is discarded straight away; only the clone is serialized.
            BookingFilterDTO filter = new BookingFilterDTO();
            filter = CloneFilter();

            // The serializer is built from the runtime type of the object returned by CloneFilter.
            var serializer = new System.Xml.Serialization.XmlSerializer(filter.GetType());

            // Dates are stripped before saving, so a reloaded filter never restores a fixed date
            // range. The other fields, including the status lists and sort order, are persisted.
            // This clears fields on the clone returned by CloneFilter, not on the live Filter.
            filter.CreatedDateFrom = null;
            filter.CreatedDateTo = null;
            filter.AppointmentDateStartFrom = null;
            filter.AppointmentDateStartTo = null;
            filter.AppointmentDateEndFrom = null;
            filter.AppointmentDateEndTo = null;

            string filePath = GetFilePath();
            // With no path available, nothing is saved and the user gets no message.
            if (string.IsNullOrEmpty(filePath))
                return;

            try
            {
                // The folder is created only when the file is missing. Directory.Create does
                // nothing if the folder already exists.
                if (!System.IO.File.Exists(filePath))
                {
                    // FileInfo.Directory gives the file's parent folder, and Create makes that
                    // folder along with any missing parent folders.
                    new System.IO.FileInfo(filePath).Directory.Create();
                }

                // File.CreateText overwrites any existing file, so only one saved filter is kept
                // per core file path.
                using (var writer = System.IO.File.CreateText(filePath))
                {
                    // Writes the XML through the text writer, and the using block closes the
                    // writer even when serialization throws.
                    serializer.Serialize(writer, filter);
                }

                // This message is raised only after the writer has been closed, so the file is
                // complete by the time the user sees it.
                RaiseNotificationRequest("Filter", "Filter settings has been saved. ");
            }
            catch (Exception ex)
            {
                // Any exception from creating the folder, opening the file or serializing ends
                // here. The user sees its message, and the exception is not rethrown.
                string errorMessage = "This filter could not be saved" + Environment.NewLine + Environment.NewLine;
                errorMessage += ex.Message;
                RaiseNotificationRequest("Error on Save", errorMessage);
            }
        }

        private void RemoveSaveFilterData()
        {
            string filePath = GetFilePath();
            if (string.IsNullOrEmpty(filePath))
                return;

            try
            {
                // A missing file is not an error. The user is notified only when a file was
                // actually deleted.
                if (System.IO.File.Exists(filePath))
                {
                    System.IO.File.Delete(filePath);
                    RaiseNotificationRequest("Filter", "Filter settings has been removed. ");
                }


            }
            catch (Exception ex)
            {
                // As with saving, any exception from the delete is shown with its message and not
                // rethrown.
                string errorMessage = "This filter could not be removed" + Environment.NewLine + Environment.NewLine;
                errorMessage += ex.Message;
                RaiseNotificationRequest("Error on Removal", errorMessage);
            }
        }
        #endregion
    }
}
