/*
 * Drives the booking board: it searches booking headers through the search-results base class,
 * using a filter that is loaded from an XML file and tied to two status toggles. On navigation it
 * reads the refresh and session settings, builds the status lists, and sets the toggles with their
 * searches held back. It then loads the saved or default filter, whose OnFilterChanged syncs the
 * toggles and starts the first search. Each search dispatch stops the background refresh timer and
 * starts it again when the reply arrives, if the view is still active. Commands open popups behind
 * an operator scan, and a timer ends the session user after inactivity. Deactivation stops both
 * timers' work and drops the event subscriptions that activation added.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Windows.Input;
using System.Xml.Serialization;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.CrossModule.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Bookings;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Bookings;
using SyvaVan.Common.TransferObjects.Bookings;
using SyvaVan.Common.TransferObjects.Inventory;


namespace SyvaVan.Client.Modules.Booking.ViewModels
{
    /// <summary>
    /// Exported to MEF under its interface; KeepAlive = false lets Prism remove the view from its
    /// region once it is deactivated, so a later visit gets a fresh instance.
    /// </summary>
    [Export(typeof(IBookingModuleViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class BookingModuleViewModel : SearchResultsViewModel<BookingFilterDTO, BookingHeaderDTO>, IBookingModuleViewModel
    {
        [ImportingConstructor]
        public BookingModuleViewModel()
        {
            // Commands built with a CanExecute predicate have it re-raised in
            // OnSelectedResultChanged; ViewCommand and DoubleClickCommand share ViewItem and
            // CanViewItem, so both act the same on the selected booking.
            _filterCommand = new DelegateCommand(FilterItem);
            _assignWorkstationCommand = new DelegateCommand(AssignWorkstation, CanAssignWorkstation);
            _consultantPreferencesCommand = new DelegateCommand(ConsultantPreferences);
            _viewConsultantPreferenceCommand = new DelegateCommand(ViewConsultantPreference, CanViewConsultantPreference);
            _quickFindFilterCommand = new DelegateCommand(QuickFilter);
            _clearQuickFindFilterCommand = new DelegateCommand(ClearQuickFilter);
            _viewCommand = new DelegateCommand(ViewItem, CanViewItem);
            _doubleClickCommand = new DelegateCommand(ViewItem, CanViewItem);
            _refreshCommand = new DelegateCommand(RefreshView);
            _resyncBookingCommand = new DelegateCommand(ResyncBooking, CanResyncBooking);
            _sessionStartCommand = new DelegateCommand(SessionStart);
            _sessionEndCommand = new DelegateCommand(SessionEnd);
            _showPackScheduleCommand = new DelegateCommand(ShowPackSchedule);
            _producePickListCommand = new DelegateCommand(ProducePickList);
            _manualAppointmentCommand = new DelegateCommand(ManualAppointment);
            _bookingHistoryCommand = new DelegateCommand(ViewHistory, CanViewHistory);
            // Raised at the end of QuickFilter so the view can react once the quick-find text has
            // been applied.
            QuickFindValidated = new InteractionRequest<Notification>();
        }

        /// <summary>
        /// Set by MEF after the constructor runs, so it cannot be used inside the constructor.
        /// </summary>
        [Import]
        public ICommonViewModel CommonViewModel { get; set; }

        public ICommand FilterCommand => _filterCommand;
        public ICommand ConsultantPreferencesCommand => _consultantPreferencesCommand;
        public ICommand ViewConsultantPreferenceCommand => _viewConsultantPreferenceCommand;
        public ICommand QuickFindFilterCommand => _quickFindFilterCommand;
        public ICommand ClearQuickFindFilterCommand => _clearQuickFindFilterCommand;
        public ICommand ViewCommand => _viewCommand;
        public ICommand DoubleClickCommand => _doubleClickCommand;

        public ICommand AssignWorkstationCommand => _assignWorkstationCommand;
        public ICommand RefreshCommand => _refreshCommand;
        public ICommand ResyncBookingCommand => _resyncBookingCommand;
        public ICommand SessionStartCommand => _sessionStartCommand;
        public ICommand SessionEndCommand => _sessionEndCommand;
        public ICommand ShowPackScheduleCommand => _showPackScheduleCommand;
        public ICommand ProducePickListCommand => _producePickListCommand;
        public ICommand ManualAppointmentCommand => _manualAppointmentCommand;
        private readonly DelegateCommand _assignWorkstationCommand;
        private readonly DelegateCommand _filterCommand;
        private readonly DelegateCommand _consultantPreferencesCommand;
        private readonly DelegateCommand _viewConsultantPreferenceCommand;
        private readonly DelegateCommand _quickFindFilterCommand;
        private readonly DelegateCommand _clearQuickFindFilterCommand;
        private readonly DelegateCommand _viewCommand;
        private readonly DelegateCommand _doubleClickCommand;
        private readonly DelegateCommand _showPackScheduleCommand;
        private readonly DelegateCommand _producePickListCommand;
        private readonly DelegateCommand _manualAppointmentCommand;
        private readonly DelegateCommand _bookingHistoryCommand;
        private readonly DelegateCommand _refreshCommand;
        private readonly DelegateCommand _resyncBookingCommand;
        private readonly DelegateCommand _sessionStartCommand;
        private readonly DelegateCommand _sessionEndCommand;
        /// <summary>
        /// Minutes, read from SessionInactivityTimeout on every navigation and turned into
        /// milliseconds in SessionStartTimer.
        /// </summary>
        private int _sessionPeriod;
        /// <summary>
        /// Replaced each time a session starts, and stopped on pause, end or timeout.
        /// </summary>
        private TimerInstance _sessionUserTimer;
        /// <summary>
        /// Seconds between background refreshes, read on every navigation; it is only used when
        /// _refreshTimer is first created.
        /// </summary>
        private int _bookingGridRefreshRate;
        /// <summary>
        /// Created lazily once and then reused, so a later change to _bookingGridRefreshRate does
        /// not change an existing timer's period.
        /// </summary>
        private TimerInstance _refreshTimer;
        /// <summary>
        /// True only for searches started by the refresh timer; it is passed to
        /// DataService.DispatchRequest and cleared in the search reply and on navigation.
        /// </summary>
        private bool _backgroundSearch;

        #region Implementation of IBookingModuleViewModel

        

        private bool _showApprovedBookings;
        private bool _showNonActiveBookings;
        /// <summary>
        /// The three status lists are built once, by whichever of OnNavigatedToView or InitViewData
        /// runs first, and are left alone after that.
        /// </summary>
        private List<BookingStatusEnum> _unapprovedBookingStatus;
        private List<BookingStatusEnum> _nonActiveBookingStatus;
        private List<BookingStatusEnum> _allBookingStatus;
        /// <summary>
        /// While true, toggle changes still rewrite Filter.BookingStatuses but do not start a
        /// search; OnNavigatedToView sets it around the toggle setup and the filter load.
        /// </summary>
        private bool _ignoreToggleFilterSearch;
        /// <summary>
        /// Setting the current value does nothing; a real change rewrites Filter.BookingStatuses
        /// through SetToggleFilterAndSearch before the change notification is raised.
        /// </summary>
        public bool ShowApprovedBookings
        {
            get => _showApprovedBookings;
            set
            {
                if (_showApprovedBookings != value)
                {
                    _showApprovedBookings = value;
                    SetToggleFilterAndSearch();
                    RaisePropertyChanged(() => ShowApprovedBookings);
                }
            }
        }

        public bool ShowNonActiveBookings
        {
            get => _showNonActiveBookings;
            set
            {
                if (_showNonActiveBookings != value)
                {
                    _showNonActiveBookings = value;
                    SetToggleFilterAndSearch();
                    RaisePropertyChanged(() => ShowNonActiveBookings);
                }
            }
        }

        /// <summary>
        /// Maps the two toggles onto Filter.BookingStatuses. Both on gives null, which
        /// IsFilterNonActiveStatusSelected reads as every status. Approved only gives every status
        /// except Fulfilled, Cancelled and SystemDeleted. Approved off gives the unapproved list
        /// (Awaiting, Rejected, Provisional), whatever ShowNonActiveBookings holds. Filter and the
        /// status lists must already exist when a toggle changes.
        /// </summary>
        private void SetToggleFilterAndSearch()
        {
            if (ShowApprovedBookings)
            {
                if (ShowNonActiveBookings)
                {
                    Filter.BookingStatuses = null;
                }
                else
                {
                    // Builds a new list from every enum value minus the three non-active ones.
                    Filter.BookingStatuses = _allBookingStatus.Except(_nonActiveBookingStatus).ToList();
                }
            }
            else
            {
                Filter.BookingStatuses = _unapprovedBookingStatus;
            }

            // Held back during navigation, where OnFilterChanged starts a single search once the
            // toggles are synced.
            if (!_ignoreToggleFilterSearch)
            {
                Search();
            }
        }
        //Toggle unapproved button
        private bool IsFilterUnapprovedOnlyStatusSelected()
        {
            if (Filter == null || Filter.BookingStatuses == null || Filter.BookingStatuses.Count() != _unapprovedBookingStatus.Count)
                return false;
            bool unApprovedBookingFilterSelected = true;
            foreach (BookingStatusEnum searchFilterBookingStatus in Filter.BookingStatuses)
            {
                if (!_unapprovedBookingStatus.Contains(searchFilterBookingStatus))
                {
                    unApprovedBookingFilterSelected = false;
                    break;
                }
            }


            return unApprovedBookingFilterSelected;
        }
        //Toggle non active button
        private bool IsFilterNonActiveStatusSelected()
        {
            if (Filter == null)
                return false;

            if (Filter.BookingStatuses == null)
            {
                return true;
            }

            // Quick reject: fewer entries than non-active statuses cannot contain them all.
            if (Filter.BookingStatuses.Count() < _nonActiveBookingStatus.Count)
                return false;

            int nonActiveCount = 0;
            foreach (BookingStatusEnum searchFilterBookingStatus in Filter.BookingStatuses)
            {
                if (_nonActiveBookingStatus.Contains(searchFilterBookingStatus))
                    nonActiveCount += 1;
            }

            return nonActiveCount == _nonActiveBookingStatus.Count;
        }
        #endregion

        /// <summary>
        /// Read from SettingService on every get; no change notification is raised for it here.
        /// </summary>
        public bool IsSessionUserAllowed => SettingService.GetBooleanSetting(SettingEnum.BookingAllowSessionUser);

        #region OperatorScan

        /// <summary>
        /// Reads the flag on AuthorizationService; the session methods write that flag and then
        /// raise this property's change notification.
        /// </summary>
        public bool IsSessionUser => AuthorizationService.IsSessionUser;

        #endregion

        #region QuickFind Handling

        public InteractionRequest<Notification> QuickFindValidated { get; private set; }

        private string _quickFindFilter;
        /// <summary>
        /// Holds only the typed text; nothing is searched until QuickFindFilterCommand runs
        /// QuickFilter.
        /// </summary>
        public string QuickFindFilter
        {
            get { return _quickFindFilter; }
            set
            {
                if (_quickFindFilter != value)
                {
                    _quickFindFilter = value;
                    RaisePropertyChanged(() => QuickFindFilter);
                }
            }
        }

        /// <summary>
        /// Copies the text into the filter and goes back to page 1, because the current page may
        /// not exist in the narrower result. PageNumber is raised by hand because it was changed on
        /// Filter directly.
        /// </summary>
        private void QuickFilter()
        {
            Filter.QuickFind = _quickFindFilter;
            Filter.PageNumber = 1;
            RaisePropertyChanged(() => PageNumber);
            Search();

            QuickFindValidated.Raise(new Notification());

        }

        /// <summary>
        /// Clears both the box text and the filter without searching; OnFilterChanged calls this
        /// before its own search.
        /// </summary>
        private void ClearQuickFilter()
        {
            QuickFindFilter = string.Empty;
            Filter.QuickFind = string.Empty;
        }

        #endregion

        #region Search Filter

        private void FilterItem()
        {
            // Opens the filter popup with the current Filter object as its parameter.
            NavigateToView(RegionNames.PopupRegion, BookingViewNames.BookingModuleFilterView, null, Filter);
        }

        #endregion

        #region Details

        private bool CanViewItem() => SelectedResult != null;
        /// <summary>
        /// Sends the selected booking's id in the query; the operator scan checks the listed
        /// permissions before the details popup opens.
        /// </summary>
        private void ViewItem()
        {
            UriQuery query = new UriQuery();
            query.Add("id", SelectedResult.Id.ToString());
            NavigateToViewWithOperatorScan(RegionNames.PopupRegion,
                                           BookingViewNames.BookingDetailsView,
                                           new[] { PermissionEnum.BookingModuleCreateViewBooking, PermissionEnum.BookingModuleViewBooking },
                                           query);
        }

        private void RefreshView()
        {
            Search();
        }

        #endregion

        #region Workstation Assign

        /// <summary>
        /// Always true, so the command is always enabled and needs no re-evaluation.
        /// </summary>
        private bool CanAssignWorkstation()
        {
            return true;
        }

        /// <summary>
        /// Initiate Assign Workstation
        /// </summary>
        private void AssignWorkstation()
        {
            // Subscribes before the popup opens so that a BookingWorkstationDTO published while it
            // is open reaches AssignWorkstationUpdated. That handler unsubscribes itself on its
            // first call, so each run of the command reacts to one publication.
            EventAggregator.GetEvent<CompositePresentationEvent<BookingWorkstationDTO>>().Subscribe(AssignWorkstationUpdated);

            UriQuery myUriQuery = new UriQuery();
            // Passes the workstation's current id, name and hospital id so the popup can open on
            // the existing assignment.
            myUriQuery.Add("id", AuthorizationService.WorkstationId.ToString());
            myUriQuery.Add("WorkstationName", AuthorizationService.WorkstationName);
            myUriQuery.Add("HospitalId", AuthorizationService.WorkstationHospitalId.ToString());

            NavigateToViewWithOperatorScan(RegionNames.PopupRegion,
                                           BookingViewNames.BookingWorkstationAssignAddEditView,
                                           new[] { PermissionEnum.BookingModuleAssignWorkstation },
                                           myUriQuery);
        }

        /// <summary>
        /// Refresh the grid if required
        /// </summary>
        private void AssignWorkstationUpdated(BookingWorkstationDTO data)
        {
            // Unsubscribes first, so one assignment leads to at most one refresh.
            EventAggregator.GetEvent<CompositePresentationEvent<BookingWorkstationDTO>>().Unsubscribe(AssignWorkstationUpdated);

            // A null DTO leaves the filter untouched and runs no search.
            if (data != null)
            {
                // Both lists are cleared before one is set, so no hospital or site from the old
                // filter survives. If there is no workstation hospital and the setup is not
                // multi-site, both stay null.
                Filter.SiteLocationIds = null;
                Filter.HospitalIds = null;

                // As the default filter: the workstation's hospital, else the default site on
                // multi-site setups.
                if (AuthorizationService.WorkstationHospitalId.HasValue)
                    Filter.HospitalIds = new List<Guid> { AuthorizationService.WorkstationHospitalId.Value };
                else if (AuthorizationService.IsMultiSite)
                    Filter.SiteLocationIds = new List<Guid> { AuthorizationService.DefaultSiteLocationId };

                Search();
            }
        }

        #endregion

        #region Resync Booking

        /// <summary>
        /// Shown only when the workstation is not tied to a hospital.
        /// </summary>
        public bool IsResyncBookingEngineVisible => !AuthorizationService.WorkstationHospitalId.HasValue;

        /// <summary>
        /// Enabled only while the selected booking's appointment end is strictly later than the
        /// current time for the region. An end of 14:00 is enabled at 13:30 and disabled at 14:00
        /// exactly. The predicate is re-raised from OnSelectedResultChanged.
        /// </summary>
        private bool CanResyncBooking()
        {
            return SelectedResult != null && SelectedResult.AppointmentEndTime > GetCurrentDateAndTimeInRegion();
        }

        public void ResyncBooking()
        {
            // The resync runs only if the operator scan grants BookingModuleResyncEngine; a
            // refusal shows Access Denied and nothing is sent.
            AuthorizationService.RaiseOperatorScanRequest(new OperatorRequirements
            {
                PermissionsRequired = new[] { PermissionEnum.BookingModuleResyncEngine },
                Callback = authorised =>
                {
                    if (authorised)
                    {
                        ResyncBookingSend();
                    }
                    else
                    {
                        RaiseNotificationRequest("Access Denied", "You do not have sufficient permissions to access this function");
                    }
                }
            });
        }

        /// <summary>
        /// Reads SelectedResult when it sends, not when the command ran, so a selection must still
        /// exist once the scan callback fires. The reply shows either a success notice or the
        /// server's FailureReason.
        /// </summary>
        public void ResyncBookingSend()
        {
            DataService.DispatchRequest<ResyncBookingRequest, EmptyResponse>(
                new ResyncBookingRequest()
                {
                    BookingId = SelectedResult.Id
                },
                (response) =>
                {
                    if (response.IsSuccess)
                    {
                        RaiseNotificationRequest("Resync Booking", "The booking has sent updated details to the bookings engine");
                    }
                    else
                    {

                        RaiseNotificationRequest("Resync Booking Error", response.FailureReason);
                    }
                }
                );
        }
        #endregion

        #region Manual Appointments

        private void ManualAppointment()
        {
            // Opens the manual appointment popup behind a scan for
            // BookingModuleManualAppointmentSetup, with no query.
            NavigateToViewWithOperatorScan(
                RegionNames.PopupRegion,
                BookingViewNames.ManualAppointmentManagementView,
                new[] { PermissionEnum.BookingModuleManualAppointmentSetup }
                );
        }

        #endregion


        #region Session Management

        private void SessionStart()
        {
            // A granted scan for BookingModuleAllocateSession makes the current operator the
            // session user; a refusal leaves the session state unchanged.
            AuthorizationService.RaiseOperatorScanRequest(new OperatorRequirements
            {
                PermissionsRequired = new[] { PermissionEnum.BookingModuleAllocateSession },
                Callback = (result) =>
                {
                    if (result)
                    {
                        SessionStartTimer();
                    }
                    else
                    {
                        RaiseNotificationRequest("Access Denied", "You do not have sufficient permissions to access this function");
                    }
                }
            });
        }

        /// <summary>
        /// Stops any earlier timer before replacing it, so only one timeout is pending. The period
        /// is converted from minutes: 15 gives 15 * 1000 * 60 = 900000 ms. This is int arithmetic,
        /// so periods up to 35791 minutes fit.
        /// </summary>
        private void SessionStartTimer()
        {
            if (_sessionUserTimer != null)
            {
                _sessionUserTimer.Stop();
            }

            _sessionUserTimer = TimerService.Create(_sessionPeriod * 1000 * 60, SessionTimedOut);
            _sessionUserTimer.Start();

            // The flag is set after the timer starts, and IsSessionUser is then raised so the view
            // updates.
            AuthorizationService.IsSessionUser = true;
            RaisePropertyChanged(() => IsSessionUser);
        }

        /// <summary>
        /// Restarts a full period only while a session is active; a Refresh or Resume with no
        /// session does nothing.
        /// </summary>
        private void SessionRefreshTimer()
        {
            if (AuthorizationService.IsSessionUser)
            {
                SessionStartTimer();
            }
        }

        /// <summary>
        /// Runs even when no timer was ever created, because the null check skips Stop. The timer
        /// is stopped but kept, and the authorization service is told that the operator process is
        /// complete.
        /// </summary>
        private void SessionEnd()
        {
            if (_sessionUserTimer != null)
            {
                _sessionUserTimer.Stop();
            }
            AuthorizationService.IsSessionUser = false;
            AuthorizationService.OnOperatorProcessComplete();
            RaisePropertyChanged(() => IsSessionUser);
        }

        private void SessionTimedOut()
        {
            SessionEnd();
        }

        /// <summary>
        /// Stops the countdown but leaves IsSessionUser true. Resume then starts a fresh full
        /// period through SessionRefreshTimer rather than continuing the time that was left.
        /// </summary>
        private void SessionPaused()
        {
            if (_sessionUserTimer != null)
            {
                _sessionUserTimer.Stop();
            }
        }

        private void OnSessionEvent(SessionUserControlEnum eventType)
        {
            // Refresh and Resume both restart the full period, and any value not listed ends the
            // session like End does.
            switch (eventType)
            {
                case SessionUserControlEnum.Refresh:
                    SessionRefreshTimer();
                    break;
                case SessionUserControlEnum.Pause:
                    SessionPaused();
                    break;
                case SessionUserControlEnum.Resume:
                    SessionRefreshTimer();
                    break;
                case SessionUserControlEnum.End:
                    SessionEnd();
                    break;
                default:
                    SessionEnd();
                    break;
            }
        }

        #endregion

        #region Pack Management

        public void ShowPackSchedule()
        {
            // Opens the pack lookup limited to trackable packs, tagged with FromFunction so the
            // lookup view can tell it was opened from the booking board.
            var filter = new ScanPackLookUpFilterDTO
            {
                IsTrackable = true
            };

            UriQuery query = new UriQuery();
            query.Add("FromFunction", "BookingModule");

            NavigateToView(RegionNames.PopupRegion, ViewNames.ScanPackLookUpView, query, filter);
        }

        public void ProducePickList()
        {
            NavigateToView(RegionNames.PopupRegion, BookingViewNames.BookingPickListView);
        }

        #endregion

        #region History

        public ICommand BookingHistoryCommand => _bookingHistoryCommand;


        private bool CanViewHistory() => SelectedResult != null;
        /// <summary>
        /// The guard throws on a direct call with no selection; through the command, CanViewHistory
        /// already blocks that.
        /// </summary>
        private void ViewHistory()
        {
            if (!CanViewHistory())
            {
                throw new InvalidOperationException();
            }

            var myUriQuery = new UriQuery();
            myUriQuery.Add("id", SelectedResult.Id.ToString());
            NavigateToViewWithOperatorScan(RegionNames.PopupRegion,
                                           BookingViewNames.BookingHistoryView,
                                           new[] { PermissionEnum.BookingModuleViewHistory },
                                           myUriQuery);
        }
        #endregion

        #region Consultant Preference

        private void ConsultantPreferences()
        {
            // Opens the preference management view with no query, behind a scan for
            // BookingModuleAllocatePack.
            NavigateToViewWithOperatorScan(RegionNames.PopupRegion,
                BookingViewNames.ConsultantPreferencesManagementView,
                new[] { PermissionEnum.BookingModuleAllocatePack });
        }

        /// <summary>
        /// Needs a selected booking with at least one consultant preference id.
        /// </summary>
        private bool CanViewConsultantPreference() => SelectedResult != null && SelectedResult.ConsultantPreferenceIds != null && SelectedResult.ConsultantPreferenceIds.Any();

        /// <summary>
        /// With exactly one preference id, opens its pack management view behind
        /// BookingModuleManagePacks. With several, opens the management view with one id entry per
        /// preference plus a FromFunction tag, behind BookingModuleAllocatePack. For example, [A]
        /// goes to ManagePacks with id=A, while [A, B] goes to the management view with id=A and
        /// id=B.
        /// </summary>
        private void ViewConsultantPreference()
        {
            if (CanViewConsultantPreference())
            {
                if (SelectedResult.ConsultantPreferenceIds.Count == 1)
                {
                    var myUriQuery = new UriQuery();
                    myUriQuery.Add("id", SelectedResult.ConsultantPreferenceIds.First().ToString());
                    NavigateToViewWithOperatorScan(RegionNames.PopupRegion,
                        BookingViewNames.ConsultantPreferencesManagePacksView,
                        new[] { PermissionEnum.BookingModuleManagePacks },
                        myUriQuery);
                }
                else
                {
                    var myUriQuery = new UriQuery();
                    myUriQuery.Add("FromFunction", "BookingModuleViewBooking");
                    foreach (var preferenceId in SelectedResult.ConsultantPreferenceIds)
                    {
                        myUriQuery.Add("id", preferenceId.ToString());
                    }

                    NavigateToViewWithOperatorScan(RegionNames.PopupRegion,
                        BookingViewNames.ConsultantPreferencesManagementView,
                        new[] { PermissionEnum.BookingModuleAllocatePack },
                        myUriQuery);
                }
            }
        }

        #endregion

        #region Timers

        /// <summary>
        /// The period is converted from seconds: 30 gives 30000 ms. Start is skipped while the
        /// timer is running, so repeated calls do not restart it.
        /// </summary>
        private void RefreshTimerStart()
        {
            if (_refreshTimer == null)
                _refreshTimer = TimerService.Create(_bookingGridRefreshRate * 1000, RefreshPacks);

            if (!_refreshTimer.IsRunning())
                _refreshTimer.Start();
        }

        private void RefreshTimerStop()
        {
            // Does nothing before the first search reply has created the timer.
            _refreshTimer?.Stop();
        }

        /// <summary>
        /// Marks the next search as a background one; DispatchSearchRequest passes the flag on and
        /// its reply clears it.
        /// </summary>
        private void RefreshPacks()
        {
            _backgroundSearch = true;
            Search();
        }

        #endregion

        #region Filter

        private string GetFilePath()
        {
            // Joins the core path and the file name with a backslash.
            return GetCoreFilePath() + "\\BookingFilterData.xml";
        }

        private void GetSavedFilterData()
        {
            string filePath = GetFilePath();
            // An empty path leaves the filter as it is and starts no search.
            if (string.IsNullOrEmpty(filePath)) return;

            try
            {
                if (File.Exists(filePath))
                {
                    using (var streamReader = new StreamReader(filePath))
                    {

                        // The serializer is built from the runtime type of the current Filter, so
                        // Filter must be set before the load.
                        XmlSerializer serializer = new XmlSerializer(Filter.GetType());
                        var savedFilter = (BookingFilterDTO)serializer.Deserialize(streamReader);
                        // Starts from the default filter and lays the saved sort order, page size
                        // and non-empty saved lists over it; empty or null saved lists keep the
                        // defaults.
                        CreateDefaultFilter(filter =>
                        {
                            // The appointment lower bound is never read from the file; it is reset
                            // to the next midnight in local time on every load.
                            filter.AppointmentDateEndFrom = DateTime.Now.Date.AddDays(1);

                            Filter.GridDisplaySortOrder = savedFilter.GridDisplaySortOrder;
                            Filter.PageSize = savedFilter.PageSize;

                            if (savedFilter.ProcedureIds != null && savedFilter.ProcedureIds.Any())
                            {
                                Filter.ProcedureIds = savedFilter.ProcedureIds;
                            }

                            if (savedFilter.AvailabilityStatuses != null && savedFilter.AvailabilityStatuses.Any())
                            {
                                Filter.AvailabilityStatuses = savedFilter.AvailabilityStatuses;
                            }

                            if (savedFilter.BookingStatuses != null && savedFilter.BookingStatuses.Any())
                            {
                                Filter.BookingStatuses = savedFilter.BookingStatuses;
                            }

                            if (savedFilter.ConsultantIds != null && savedFilter.ConsultantIds.Any())
                            {
                                Filter.ConsultantIds = savedFilter.ConsultantIds;
                            }

                            // Hospital order of preference: the saved hospitals, then the
                            // workstation's hospital.
                            if (savedFilter.HospitalIds != null && savedFilter.HospitalIds.Any())
                            {
                                Filter.HospitalIds = savedFilter.HospitalIds;
                            }
                            else if (AuthorizationService.WorkstationHospitalId.HasValue)
                            {
                                filter.HospitalIds = new List<Guid> { AuthorizationService.WorkstationHospitalId.Value };
                            }

                            // Site order of preference: the saved sites, then the default site
                            // when the workstation has no hospital. Unlike CreateDefaultFilter,
                            // this fallback does not check IsMultiSite.
                            if (savedFilter.SiteLocationIds != null && savedFilter.SiteLocationIds.Any())
                            {
                                Filter.SiteLocationIds = savedFilter.SiteLocationIds;
                            }
                            else if (!AuthorizationService.WorkstationHospitalId.HasValue)
                            {
                                filter.SiteLocationIds = new List<Guid> { AuthorizationService.DefaultSiteLocationId };
                            }

                            // Marks the loaded filter as not the default one.
                            Filter.IsDefaultFilter = false;

                        });
                    }
                    OnFilterChanged(Filter);
                }
                else
                {
                    // With no saved file, the plain default filter is applied and searched through
                    // OnFilterChanged.
                    CreateDefaultFilter(filter =>
                    {
                        OnFilterChanged(filter);
                    });
                }
            }
            catch (Exception ex)
            {
                string message = "This filter could not be loaded" + Environment.NewLine + Environment.NewLine;
                message += ex.Message;
                RaiseNotificationRequest("Error on Load", message, () =>
                {
                    CreateDefaultFilter(filter =>
                    {
                        OnFilterChanged(filter);
                    });
                });
            }
        }

        #endregion

        #region Search Results

        public override string Title => "Booking Module";
        /// <summary>
        /// Navigating back to the board refreshes its results.
        /// </summary>
        public override bool RefreshWhenNavigatedBackToView => true;
        /// <summary>
        /// No base search on entry; the first search comes from OnFilterChanged once
        /// GetSavedFilterData has applied a filter.
        /// </summary>
        public override bool PerformInitialSearch => false;

        /// <summary>
        /// Stops the refresh timer for the duration of the request so that no tick overlaps it. The
        /// next refresh is therefore scheduled from each reply, not on a fixed clock.
        /// </summary>
        protected override void DispatchSearchRequest(Action<SearchEntityResponse<BookingHeaderDTO>> callback)
            {
                RefreshTimerStop();

                DataService.DispatchRequest<SearchBookingRequest, SearchBookingResponse>(
                    _backgroundSearch,
                    new SearchBookingRequest { EntityFilter = Filter },
                    (response) =>
                    {
                        // The results are handed to the base class before the flag is cleared.
                        callback(response);
                        _backgroundSearch = false;
                        // A reply that arrives after the board was hidden leaves the timer stopped.
                        if (IsActive)
                            RefreshTimerStart();
                    }
                );
            }


        #endregion

        /// <summary>
        /// Order matters here. The status lists must exist, and _ignoreToggleFilterSearch must be
        /// true, before the toggles are set and the saved filter is loaded. This way both the
        /// toggle setup and OnFilterChanged's toggle sync rewrite the status list without
        /// searching, and only OnFilterChanged's own Search runs.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            _backgroundSearch = false;
            _bookingGridRefreshRate = SettingService.GetSystemSettingInteger(SystemSettingEnum.BookingGridRefreshRate);
            _sessionPeriod = SettingService.GetSystemSettingInteger(SystemSettingEnum.SessionInactivityTimeout);

            if (_unapprovedBookingStatus == null)
                _unapprovedBookingStatus = new List<BookingStatusEnum>
                    {
                        BookingStatusEnum.Awaiting,
                        BookingStatusEnum.Rejected,
                        BookingStatusEnum.Provisional
                    };

            if (_nonActiveBookingStatus == null)
                _nonActiveBookingStatus = new List<BookingStatusEnum>
                    {
                        BookingStatusEnum.Fulfilled,
                        BookingStatusEnum.Cancelled,
                        BookingStatusEnum.SystemDeleted
                    };

            if (_allBookingStatus == null)
                _allBookingStatus = Enum.GetValues(typeof(BookingStatusEnum)).Cast<BookingStatusEnum>().ToList();

            _ignoreToggleFilterSearch = true;
            // On the first visit ShowApprovedBookings changes from false, so
            // SetToggleFilterAndSearch writes to Filter; Filter must already exist at this point.
            ShowApprovedBookings = true;
            ShowNonActiveBookings = false;
            base.OnNavigatedToView(navigationContext, callback);
            AuthorizationService.OnModuleLoaded(ModuleEnum.BookingModule);
            GetSavedFilterData();
            _ignoreToggleFilterSearch = false;
        }

        /// <summary>
        /// Builds the same status lists, skipping any that OnNavigatedToView has already created.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();
            if (_unapprovedBookingStatus == null)
                _unapprovedBookingStatus = new List<BookingStatusEnum>
                    {
                        BookingStatusEnum.Awaiting,
                        BookingStatusEnum.Rejected,
                        BookingStatusEnum.Provisional
                    };

            if (_nonActiveBookingStatus == null)
                _nonActiveBookingStatus = new List<BookingStatusEnum>
                {
                    BookingStatusEnum.Fulfilled,
                    BookingStatusEnum.Cancelled,
                    BookingStatusEnum.SystemDeleted
                };

            if (_allBookingStatus == null)
                _allBookingStatus = Enum.GetValues(typeof(BookingStatusEnum)).Cast<BookingStatusEnum>().ToList();
        }

        private void BookingUpdated(BookingFullDTO data)
        {
            // Searches for every published booking, null included.
            Search();
        }

        private void BookingProcedureExtraUpdated(BookingProcedureExtraFullDTO data)
        {
            // Ignores a null publication.
            if (data != null) Search();
        }

        /// <summary>
        /// Clears the quick find, then derives the toggles from the new filter's status list. For
        /// example, {Awaiting, Rejected, Provisional} sets approved off, which writes the
        /// unapproved list. The default list sets approved on and non-active off. A toggle that
        /// actually changes rewrites the status list with that toggle's fixed list.
        /// </summary>
        public override void OnFilterChanged(BookingFilterDTO filter)
        {
            base.OnFilterChanged(filter);
            ClearQuickFilter();
            RaisePropertyChanged(() => QuickFindFilter);

            // Read before the toggles are set, as each toggle setter rewrites the status list.
            var isUnapprovedOnly = IsFilterUnapprovedOnlyStatusSelected();
            ShowNonActiveBookings = IsFilterNonActiveStatusSelected();
            // Non-active bookings are only shown together with approved ones, which matches the
            // null list that means every status.
            if (ShowNonActiveBookings)
            {
                ShowApprovedBookings = true;
            }
            else
            {
                ShowApprovedBookings = !isUnapprovedOnly;
            }


            // Outside navigation, a toggle that changed above has already started its own search
            // before this one.
            Search();
        }

        protected override void CreateDefaultFilter(Action<BookingFilterDTO> callback)
        {
            base.CreateDefaultFilter(filter =>
            {
                // The hospital and site are chosen the same way as in AssignWorkstationUpdated:
                // the workstation's hospital, otherwise the default site on multi-site setups.
                filter.SiteLocationIds = null;

                if (AuthorizationService.WorkstationHospitalId.HasValue)
                {
                    filter.HospitalIds = new List<Guid> { AuthorizationService.WorkstationHospitalId.Value };
                }
                else
                {
                    filter.HospitalIds = null;

                    if (AuthorizationService.IsMultiSite)
                        filter.SiteLocationIds = new List<Guid> { AuthorizationService.DefaultSiteLocationId };
                }

                // Only appointments ending from the next midnight in local time onwards are shown
                // by default.
                filter.AppointmentDateEndFrom = DateTime.Now.Date.AddDays(1);

                filter.GridDisplaySortOrder = DisplayOrderEnum.ByAppointmentTimeDescending;

                //Don't display cancelled/deleted/Fulfilled Bookings by default
                filter.BookingStatuses = new List<BookingStatusEnum>();
                var hiddenStatuses = new List<BookingStatusEnum>
                    {
                        BookingStatusEnum.Fulfilled,
                        BookingStatusEnum.Cancelled,
                        BookingStatusEnum.SystemDeleted
                    };
                // The default status list is every status except the three hidden ones, which is
                // the same list SetToggleFilterAndSearch writes for approved on and non-active
                // off.
                filter.BookingStatuses = Enum.GetValues(typeof(BookingStatusEnum)).Cast<BookingStatusEnum>().Except(hiddenStatuses).ToList();
                callback(filter);
            });
        }

        /// <summary>
        /// Re-evaluates every command whose predicate depends on SelectedResult; the other commands
        /// have no predicate, or one that is always true.
        /// </summary>
        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            _viewCommand.RaiseCanExecuteChanged();
            _doubleClickCommand.RaiseCanExecuteChanged();
            _resyncBookingCommand.RaiseCanExecuteChanged();
            _viewConsultantPreferenceCommand.RaiseCanExecuteChanged();

            _bookingHistoryCommand.RaiseCanExecuteChanged();
        }

        protected override void OnViewActivated()
        {
            base.OnViewActivated();
            // Each subscription made here is removed in OnViewDeactivated.
            EventAggregator.GetEvent<SessionUserControlEvent>().Subscribe(OnSessionEvent);
            EventAggregator.GetEvent<CompositePresentationEvent<BookingFullDTO>>().Subscribe(BookingUpdated);
            EventAggregator.GetEvent<CompositePresentationEvent<BookingProcedureExtraFullDTO>>().Subscribe(BookingProcedureExtraUpdated);
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();

            // Leaving the board stops the background refresh and ends any session user, so a
            // session does not outlive the view.
            RefreshTimerStop();
            SessionEnd();
            EventAggregator.GetEvent<SessionUserControlEvent>().Unsubscribe(OnSessionEvent);
            EventAggregator.GetEvent<CompositePresentationEvent<BookingFullDTO>>().Unsubscribe(BookingUpdated);
            EventAggregator.GetEvent<CompositePresentationEvent<BookingProcedureExtraFullDTO>>().Unsubscribe(BookingProcedureExtraUpdated);
        }
    }
}
