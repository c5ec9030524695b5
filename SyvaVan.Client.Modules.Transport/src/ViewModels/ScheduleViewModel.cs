/*
 * Backs the transport schedule screen, which lists the routes for one date at the workstation's
 * site or transfer point and offers commands that open popup views. Changing ScheduleDate,
 * pressing refresh, a ScheduleCreatedEvent or the refresh timer all run Search. Search reaches
 * DispatchSearchRequest, which fills the filter, asks the data service for that date's schedules,
 * and puts them into Schedules sorted by start time. Editing a schedule takes three steps: an
 * operator scan for the RouteEdit permission, the edit-type dialog, and then navigation to the
 * add/edit view with the latest record id. While the view is active, the refresh timer runs and
 * the schedule-created event is subscribed; deactivating the view undoes both.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.CrossModule.ViewModels;
using SyvaVan.Client.Modules.Transport.Events;
using SyvaVan.Common.Enums;
using Microsoft.Practices.Prism;
using SyvaVan.Common.Responses.Logistics;
using SyvaVan.Common.TransferObjects.Logistics;
using SyvaVan.Common.Requests.Logistics;
using SyvaVan.Common.Responses;

namespace SyvaVan.Client.Modules.Transport.ViewModels
{
    /// <summary>
    /// Content of the edit-type Confirmation: the dialog sets these flags, and the edit callback
    /// reads AllFutureRoutes back from them.
    /// </summary>
    public class ScheduleEditType
    {
        public bool ThisSlotOnly { get; set; }
        public bool AllFutureRoutes { get; set; }

    }

    [RegionMemberLifetime(KeepAlive = false)]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(IScheduleViewModel))]
    public sealed partial class ScheduleViewModel : SearchResultsViewModel<ScheduleFilterDTO, ViewScheduleHeaderDTO>, IScheduleViewModel
    {
        private DelegateCommand _addScheduleCommand;
        private DelegateCommand _editScheduleCommand;
        private DelegateCommand _jobRequestsCommand;
        private DelegateCommand _cancelJobCommand;
        private DelegateCommand _activeTrolleysCommand;
        private DelegateCommand _activeVehiclesCommand;
        private DelegateCommand _vehicleCheckHistoryCommand;
        private DelegateCommand _vehicleCheckForRouteCommand;
        /// <summary>
        /// Raised by SelectEditScheduleType and exposed through EditScheduleRequest, so the view's
        /// edit-type child window action can show the dialog.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _editScheduleRequest;

        #region ICommonViewModel Members
        [Import]
        public ICommonViewModel CommonViewModel { get; set; }
        #endregion ICommonViewModel Members

        [ImportingConstructor]
        public ScheduleViewModel()
        {
            _addScheduleCommand = new DelegateCommand(AddSchedule, CanAddSchedule);
            _editScheduleCommand = new DelegateCommand(EditSchedule, CanEditSchedule);
            _jobRequestsCommand = new DelegateCommand(JobRequests, CanRequestJob);
            _cancelJobCommand = new DelegateCommand(CancelJob, CanCancelJob);
            _activeTrolleysCommand = new DelegateCommand(ActiveTrolleys, CanViewActiveTrolleys);
            _activeVehiclesCommand = new DelegateCommand(ActiveVehicles, CanViewActiveVehicles);
            _vehicleCheckHistoryCommand = new DelegateCommand(VehicleCheckHistory, CanVehicleCheckHistory);
            _vehicleCheckForRouteCommand = new DelegateCommand(VehicleCheckForRoute, CanVehicleCheckForRoute);
            // Refresh runs the same Search as a date change, without checking any permission.
            _refreshCommand = new DelegateCommand(RefreshView);
            _editScheduleRequest = new InteractionRequest<Confirmation>();
        }

        public ICommand AddScheduleCommand { get { return _addScheduleCommand; } }
        public ICommand EditScheduleCommand { get { return _editScheduleCommand; } }
        public ICommand JobRequestsCommand {get { return _jobRequestsCommand;}}
        public ICommand CancelJobCommand {get { return _cancelJobCommand;}}
        public ICommand ActiveTrolleysCommand {get { return _activeTrolleysCommand;}}
        public ICommand ActiveVehiclesCommand { get { return _activeVehiclesCommand; } }
        public ICommand VehicleCheckHistoryCommand { get { return _vehicleCheckHistoryCommand; } }
        public ICommand VehicleCheckForRouteCommand { get { return _vehicleCheckForRouteCommand; } }
        public ICommand RefreshCommand { get { return _refreshCommand; } }

        /// <summary>
        /// Shows a menu group when any of its four items is allowed.
        /// </summary>
        public bool IsScheduleAllowed
        {
            get
            {
                return IsAddScheduleAllowed || IsEditScheduleAllowed || IsDeleteScheduleAllowed || IsPrintScheduleAllowed;
            }
        }
        public bool IsAddScheduleAllowed { get { return true; } }
        public bool IsEditScheduleAllowed { get { return true; } }
        public bool IsDeleteScheduleAllowed { get { return true; } }
        public bool IsPrintScheduleAllowed { get { return true; } }
        public bool IsManageAllowed
        {
            get
            {
                return IsJobRequestsAllowed || IsCancelJobAllowed;
            }
        }
        public bool IsJobRequestsAllowed { get { return true; } }
        public bool IsCancelJobAllowed { get { return true; } }
        public bool IsLocateAllowed
        {
            get
            {
                return IsActiveTrolleysAllowed || IsActiveVehiclesAllowed;
            }
        }
        public bool IsActiveTrolleysAllowed { get { return true; } }
        public bool IsActiveVehiclesAllowed { get { return true; } }
        public bool IsReportsAllowed
        {
            get
            {
                return IsVehicleCheckAllowed || IsRouteAuditAllowed;
            }
        }
        /// <summary>
        /// Vehicle checks are offered only when the workstation is not assigned to a transfer
        /// point.
        /// </summary>
        public bool IsVehicleCheckAllowed { get { return !AuthorizationService.WorkstationTransferPointId.HasValue; } }
        public bool IsRouteAuditAllowed { get { return true; } }

        #region Command bindings

        private bool CanAddSchedule()
        {
            return true;
        }
        private void AddSchedule()
        {
            // Opening the add view requires an operator scan that proves the RouteAdd permission.
            this.NavigateToViewWithOperatorScan("PopupRegion", "ScheduleAddEditView", new[] { PermissionEnum.RouteAdd });
        }

        private bool CanEditSchedule()
        {
            var regionDateNow = GetCurrentDateAndTimeInRegion();
            // A selected schedule can be edited only if it has not started and the screen's date
            // is today or later in the region's time. Yesterday's date fails, and today's date
            // passes even if the current time is past the route start.
            return (SelectedResult != null && SelectedResult.InProgress == false && _scheduleDate.Date >= regionDateNow.Date);  
        }

        private void EditSchedule()
        {
            // Asks for an operator scan first; the dialog opens only if the scanned operator has
            // RouteEdit, and otherwise an access-denied notice is shown.
            AuthorizationService.RaiseOperatorScanRequest(new OperatorRequirements()
                                                          {
                                                              PermissionsRequired = new[] {PermissionEnum.RouteEdit},
                                                              Callback = (authorised) =>
                                                                         {
                                                                             if (authorised)
                                                                             {
                                                                                 SelectEditScheduleType();
                                                                             }
                                                                             else
                                                                             {
                                                                                 RaiseNotificationRequest("Access Denied",
                                                                                                          "You do not have sufficient permissions to access this function");
                                                                             }
                                                                         }
                                                              });
        }

        private void SelectEditScheduleType()
        {
            // The dialog starts with This Slot Only selected; only AllFutureRoutes is passed on to
            // the edit view.
            _editScheduleRequest.Raise(new Confirmation() { Title = "Edit Schedule", Content = new ScheduleEditType() { AllFutureRoutes = false, ThisSlotOnly = true } }, confirmation =>
            {
                if (confirmation.Confirmed)
                {
                    var selectedScheduleType = ((ScheduleEditType)confirmation.Content);

                    UriQuery scheduleEditParameters = new UriQuery();
                    // Edits target the latest record of the selected schedule, not the header
                    // row's own id; .Value throws if the service returns no id.
                    scheduleEditParameters.Add("id", GetLatestScheduleRecordId().Value.ToString());
                    scheduleEditParameters.Add("AllFutureRoutes", selectedScheduleType.AllFutureRoutes.ToString());
                    // ForDate is set by every dispatched search, so the effective date is sent
                    // only after a search has filled the filter. It is formatted as
                    // day/month/two-digit year.
                    if (Filter.ForDate.HasValue)
                    {
                        scheduleEditParameters.Add("EffectiveDate", _scheduleDate.ToString("dd/MM/yy"));
                    };
                    base.NavigateToView("PopupRegion", "ScheduleAddEditView", scheduleEditParameters);
                }
            });
        }

        /// <summary>
        /// A blocking call to the data service with the selected row's id; it must run only while
        /// SelectedResult is non-null.
        /// </summary>
        private Guid? GetLatestScheduleRecordId()
        {
            var scheduleLatest =
                DataService.DispatchRequest<GetLatestScheduleRecordRequest, LatestScheduleIdResponse>(
                    new GetLatestScheduleRecordRequest() { ScheduleId = SelectedResult.Id });

            return scheduleLatest.EntityId;
        }


        private bool CanRequestJob()
        {
            return true;
        }

        private void JobRequests()
        {
            
        }

        private bool CanCancelJob()
        {
            return true;
        }

        private void CancelJob()
        {
        }

        private bool CanViewActiveTrolleys()
        {
            // Enables the command only for operators with the transfer point active transports
            // view permission.
            return AuthorizationService.HasPermission(PermissionEnum.TransferPointActiveTransportsView);
        }

        private void ActiveTrolleys()
        {
            this.NavigateToView("PopupRegion", "ActiveDespatchTrolleyTransportView");;
        }

        private bool CanViewActiveVehicles()
        {
            return AuthorizationService.HasPermission(PermissionEnum.ActiveVehiclesView);
        }

        private void ActiveVehicles()
        {
            this.NavigateToView("PopupRegion", "ActiveVehiclesView"); ;
        }

        private bool CanVehicleCheckHistory()
        {
            return base.AuthorizationService.HasPermission(PermissionEnum.VehicleCheckRecordView);
        }

        /// <summary>
        /// The check is repeated in case the method is run without going through CanExecute;
        /// without the permission it throws.
        /// </summary>
        private void VehicleCheckHistory()
        {
            if (!CanVehicleCheckHistory())
            {
                throw new InvalidOperationException();
            }

            NavigateToView("PopupRegion", "VehicleCheckHistoryView");
        }

        private bool CanVehicleCheckForRoute()
        {
            // Needs the view permission and a selected row that is linked to a scheduled route,
            // because that route id becomes the navigation parameter.
            return AuthorizationService.HasPermission(PermissionEnum.VehicleCheckRecordView) &&
                   SelectedResult != null && SelectedResult.ScheduledRouteId.HasValue;
        }

        private void VehicleCheckForRoute()
        {
            if (!CanVehicleCheckForRoute())
            {
                throw new InvalidOperationException();
            }

            var uriQuery = new UriQuery();
            // HasValue was checked above, so this passes the Guid text rather than an empty
            // string.
            uriQuery.Add("id", SelectedResult.ScheduledRouteId.ToString());

            NavigateToView("PopupRegion", "VehicleCheckHistoryView", uriQuery);
        }

        #endregion Command bindings

        #region Bindings
        private ObservableCollection<ViewScheduleHeaderDTO> _schedules;
        /// <summary>
        /// Replaced as a whole on each search rather than edited in place, so bindings are told
        /// through PropertyChanged.
        /// </summary>
        public ObservableCollection<ViewScheduleHeaderDTO> Schedules
        {
            get { return _schedules; }
            set
            {
                if (_schedules != value)
                {
                    _schedules = value;
                    RaisePropertyChanged(() => Schedules);
                }
            }
        }

        private DateTime _scheduleDate;
        /// <summary>
        /// Every real change of date starts a new search; setting the same date does nothing.
        /// </summary>
        public DateTime ScheduleDate
        {
            get { return _scheduleDate; }
            set
            {
                if (_scheduleDate != value)
                {
                    _scheduleDate = value;
                    RaisePropertyChanged(() => ScheduleDate);

                    this.Search();
                }
            }
        }

        public string LocationHeader
        {
            get
            {
                // Names the transfer point when the workstation has one, and otherwise the default
                // site's acronym, for example "Routes Departing " followed by that acronym.
                return AuthorizationService.WorkstationTransferPointId.HasValue
                                  ? "Routes Stopping At " + AuthorizationService.WorkstationTransferPointName
                                  : "Routes Departing " + AuthorizationService.DefaultSiteLocationUnitAcronym;
            }
        }

        /// <summary>
        /// Read from the ScheduleRefreshSeconds system setting on every navigation to the view.
        /// </summary>
        private int _gridRefreshSeconds = 0;

        private TimerInstance _refreshTimer;
        private DelegateCommand _refreshCommand;

        private void RefreshView()
        {
            this.Search();
        }

        #endregion Bindings

        #region NavigationAwareViewModel
        public override string Title
        {
            get { return "Schedule"; }
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Reports that the future schedules module was opened before any data is loaded.
            AuthorizationService.OnModuleLoaded(ModuleEnum.FutureSchedules);

            //need to make sure date is loaded BEFORE OnNavigatedToView so that the filter has it assigned
            ScheduleDate = DateTime.SpecifyKind(GetCurrentDateAndTimeInRegion().Date, DateTimeKind.Unspecified);

            // Reread on each navigation, so a changed setting takes effect the next time the view
            // is opened.
            _gridRefreshSeconds = SettingService.GetSystemSetting<int>(SystemSettingEnum.ScheduleRefreshSeconds);

            base.OnNavigatedToView(navigationContext, callback);
        }

        public override bool ClearFilterOnNavigateToView
        {
            get { return true; }
        }

        /// <summary>
        /// Turned off because assigning ScheduleDate during navigation already runs the first
        /// search.
        /// </summary>
        public override bool PerformInitialSearch
        {
            get { return false; }
        }

        /// <summary>
        /// Each activation pairs with a deactivation below, so the timer and the event subscription
        /// exist only while the view is showing.
        /// </summary>
        protected override void OnViewActivated()
        {
            base.OnViewActivated();
            RefreshTimerStart();

            EventAggregator.GetEvent<ScheduleCreatedEvent>().Subscribe(OnScheduleCreated);
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
            RefreshTimerStop();

            // Without this, a hidden screen would keep searching whenever a schedule is created
            // elsewhere.
            EventAggregator.GetEvent<ScheduleCreatedEvent>().Unsubscribe(OnScheduleCreated);
        }

        #endregion NavigationAwareViewModel

        /// <summary>
        /// OnScheduleCreated - handler for ScheduleCreatedEvent - causes a refresh instead of adding new schedule to the collection 
        /// of schedules (which requires more effort to get the correct view headers)
        /// </summary>
        /// <param name="newSchedule"></param>
        private void OnScheduleCreated(ScheduleDTO newSchedule)
        {
            // The event's schedule is ignored; the whole list is fetched again so the header rows
            // come from the server.
            this.Search();
        }


        #region ISearchViewModel
        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ViewScheduleHeaderDTO>> callback)
        {
            // With an unlicensed transfer module, no request is sent and the callback is never
            // called, so the list stays as it was.
            if (AuthorizationService.IsTransferModuleLicenced)
            {
                // The timer stays off while the request is in flight, so it cannot start a second,
                // overlapping search.
                RefreshTimerStop();

                // These filter fields are overwritten on every search, so values cleared on
                // navigation are always filled in again.
                Filter.SiteLocationId = AuthorizationService.DefaultSiteLocationId;
                Filter.IncludeStarted = true;

                Filter.TransferPointId = AuthorizationService.WorkstationTransferPointId;

                Filter.ForDate = ScheduleDate;

                DataService.DispatchRequest<GetSchedulesForDateRequest, GetSchedulesForDateResponse>(
                    new GetSchedulesForDateRequest() { EntityFilter = this.Filter},
                    (dtoResponse) =>
                    {

                        // Rows are sorted by the time of the start stop, earliest first.
                        this.Schedules = new ObservableCollection<ViewScheduleHeaderDTO>(dtoResponse.Entities.OrderBy(x => x.StartStop.Time));

                        // A reply that arrives after the view was hidden leaves the timer stopped.
                        if (IsActive)
                            RefreshTimerStart();

                        callback(dtoResponse);
                    });
            }
        }
        #endregion ISearchViewModel


        /// <summary>
        /// Both the edit rule and the route vehicle-check rule depend on the selected row, so their
        /// buttons are re-evaluated whenever it changes.
        /// </summary>
        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            _editScheduleCommand.RaiseCanExecuteChanged();
            _vehicleCheckForRouteCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Safe to call before the timer exists: a null timer is simply skipped.
        /// </summary>
        private void RefreshTimerStop()
        {
            if (_refreshTimer != null)
            {
                _refreshTimer.Stop();
            }
        }

        public IInteractionRequest EditScheduleRequest
        {
            get { return _editScheduleRequest; }
        }
    }
}
