/*
 * Drives the service-level (SLA) compliance screen. On navigation it reads two refresh rates from
 * system settings and shows either the booked-pack priority views or the SLA grid. For the SLA
 * grid it loads a saved XML filter and then asks the server for the compliance status. Each status
 * reply sets the process label and whether grid data is shown. A running process triggers a paged
 * search, which is followed by a summary request, and starts a status timer and a grid timer; a
 * stopped process clears the grid and may show a notice once. The timers are stopped before each
 * request and restarted in its reply, and `_backgroundSearch` and `RefreshDataGrid` carry state
 * between the poll, the search and the commands.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Input;
using System.Xml.Serialization;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ValueConverters;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.CrossModule.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Compliance;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Compliance;
using SyvaVan.Common.TransferObjects.Compliance;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Client.Modules.Compliance.ViewModels
{
    /// <summary>
    /// MEF exports this as IComplianceViewModel. With KeepAlive set to false, Prism removes the
    /// view from its region when it is deactivated rather than keeping it for reuse.
    /// </summary>
    [Export(typeof(IComplianceViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class ComplianceViewModel : SearchResultsViewModel<CompliancePackFilterDTO, CompliancePackDTO>,
        IComplianceViewModel
    {
        #region Members

        /// <summary>
        /// Set from each status reply by SetSLADisplay: true for Running, StopRequired and Stopped.
        /// It is one of the three conditions SearchGrid checks before searching.
        /// </summary>
        private bool _displayGridData;
        /// <summary>
        /// Gate for the next search. The grid timer, manual refresh, the filter and the commands
        /// set it to true, and dispatching a search sets it back to false. A status poll therefore
        /// searches again only after one of those has set it.
        /// </summary>
        private bool _refreshDataGrid;
        /// <summary>
        /// Keeps the stopped-process notice from reappearing on every status poll. It is cleared on
        /// navigation and whenever the process is seen running, so the next stop shows the notice
        /// again.
        /// </summary>
        private bool _isStopMessageAcknowledged;
        /// <summary>
        /// Last status reported by the server. IsSLAStop reads it, and StopStartProcess uses
        /// IsSLAStop to choose which state to request.
        /// </summary>
        private SLAProcessEnum _complianceStatus;
        /// <summary>
        /// Seconds, read from system settings on navigation and multiplied by 1000 when the grid
        /// timer is created. An existing timer is not recreated, so a rate read on a later
        /// navigation does not change it.
        /// </summary>
        private int _SLAGridRefreshRate;
        /// <summary>
        /// Seconds between background status polls, read on navigation. For example, 15 gives a
        /// 15000 ms timer.
        /// </summary>
        private int _SLAStatusRefreshRate;

        /// <summary>
        /// Only the cancel command has a can-execute predicate; the other commands are always
        /// enabled.
        /// </summary>
        private DelegateCommand _moduleSettingCommand;
        private DelegateCommand _filterCommand;
        private DelegateCommand _stopStartCommand;
        private DelegateCommand _cancelSlaCommand;
        private DelegateCommand _manualRefreshCommand;
        private int _packsInJeopardy;
        private int _packsInBreach;
        private bool _isComplianceTarget;
        private string _complianceHeading;
        private string _compliancePercentage;
        private bool _isTargetVisible;
        private bool _isJeopardyVisible;
        private bool _isBreachVisible;
        /// <summary>
        /// Created on first use by StatusRefreshTimerStart. Each tick runs RefreshStatusData, a
        /// background status request.
        /// </summary>
        private TimerInstance _statusRefreshTimer;
        /// <summary>
        /// Created on first use by GridRefreshTimerStart. A tick only marks the grid for refresh;
        /// the search itself happens on the next status reply.
        /// </summary>
        private TimerInstance _gridRefreshTimer;
        /// <summary>
        /// Passed as the first argument of the status and search dispatches. It is true only after
        /// a status-timer tick and is reset to false after each search reply or when SearchGrid
        /// declines to search.
        /// </summary>
        private bool _backgroundSearch;
        /// <summary>
        /// Resume time from the last status reply; the stopped-process notice shows it when
        /// present.
        /// </summary>
        private DateTime? _pendingDate;
        private string _processLabel;
        private bool _showSLAGridSwitch;
        private bool _isBookingPriorityGrid;
        /// <summary>
        /// Local time of the last search reply, shown by LastRefresh.
        /// </summary>
        private DateTime _lastRefresh;
        /// <summary>
        /// Copied from the grid rate when the grid timer is first created. It stays 0 until then,
        /// which drops the "every N seconds" part of LastRefresh.
        /// </summary>
        private int _statusGridTimerPeriod;
        /// <summary>
        /// Filled in by OnOperatorProcessStarted during StopStartProcess and sent as the operator
        /// of the status save. It stays null if that event has not been raised before the save.
        /// </summary>
        Guid? scannedOperatorid;

        #endregion

        #region Constructor

        /// <summary>
        /// The two pack-item converters are shared singletons, so assigning the settings service
        /// here affects every binding that uses them.
        /// </summary>
        [ImportingConstructor]
        public ComplianceViewModel(ISettingsService settingsService)
        {
            _filterCommand = new DelegateCommand(FilterItem);
            _moduleSettingCommand = new DelegateCommand(ModuleSetting);
            _stopStartCommand = new DelegateCommand(StopStartProcess);
            _cancelSlaCommand = new DelegateCommand(CancelSla, CanCancelSla);
            _manualRefreshCommand = new DelegateCommand(ManualRefresh);
            PackItemTypeToBackgroundConverter.Instance.SettingsService = settingsService;
            PackItemTypeToForegroundConverter.Instance.SettingsService = settingsService;
        }

        #endregion

        #region Imports

        [Import]
        public ICommonViewModel CommonViewModel { get; set; }

        #endregion

        #region Command Properties

        public ICommand FilterCommand
        {
            get { return _filterCommand; }
        }

        public ICommand ModuleSettingCommand
        {
            get { return _moduleSettingCommand; }
        }

        public ICommand StopStartCommand
        {
            get { return _stopStartCommand; }
        }

        public ICommand CancelSlaCommand
        {
            get { return _cancelSlaCommand; }
        }

        public ICommand ManualRefreshCommand
        {
            get { return _manualRefreshCommand; }
        }

        #endregion

        #region Public Properties

        public bool IsTargetVisible
        {
            get
            {
                return _isTargetVisible;
            }
            set
            {
                if (_isTargetVisible != value)
                {
                    _isTargetVisible = value;
                    RaisePropertyChanged(() => IsTargetVisible);
                }
            }
        }

        public bool IsJeopardyVisible
        {
            get
            {
                return _isJeopardyVisible;
            }
            set
            {
                if (_isJeopardyVisible != value)
                {
                    _isJeopardyVisible = value;
                    RaisePropertyChanged(() => IsJeopardyVisible);
                }
            }
        }

        public bool IsBreachVisible
        {
            get
            {
                return _isBreachVisible;
            }
            set
            {
                if (_isBreachVisible != value)
                {
                    _isBreachVisible = value;
                    RaisePropertyChanged(() => IsBreachVisible);
                }
            }
        }

        /// <summary>
        /// True for Default, StartRequired and RestartRequired, and false for every other status.
        /// SetSLADisplay raises it after each status reply because it is derived from a field.
        /// </summary>
        public bool IsSLAStop
        {
            get
            {
                if (_complianceStatus == SLAProcessEnum.StartRequired ||
                     _complianceStatus == SLAProcessEnum.Default ||
                     _complianceStatus == SLAProcessEnum.RestartRequired)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Read from the operator's rights on AuthorizationService. Navigation raises it
        /// explicitly, since nothing else notifies a change.
        /// </summary>
        public bool ShowTrafficLights
        {
            get { return AuthorizationService.HasCaldaLiaSysAdminRights; }
        }

        /// <summary>
        /// For example, with a 30-second grid period and a last reply at 14:05:09 this gives "Last
        /// refresh time 14:05:09 (every 30 seconds)"; with a period of 0 the bracket is left out.
        /// </summary>
        public string LastRefresh
        {
            get
            {
                if (_statusGridTimerPeriod > 0)
                {
                    return "Last refresh time " + _lastRefresh.ToString("HH:mm:ss") +
                        " (every " + _statusGridTimerPeriod.ToString() + " seconds)";
                }
                return "Last refresh time " + _lastRefresh.ToString("HH:mm:ss");
            }
        }

        /// <summary>
        /// Also notifies IsDataGridRefreshing, because that property is derived as the inverse of
        /// this one.
        /// </summary>
        public bool RefreshDataGrid
        {
            get { return _refreshDataGrid; }
            set
            {
                if (_refreshDataGrid != value)
                {
                    _refreshDataGrid = value;
                    RaisePropertyChanged(() => RefreshDataGrid);
                    RaisePropertyChanged(() => IsDataGridRefreshing);
                }
            }
        }

        /// <summary>
        /// True while no refresh is pending, that is, the opposite of RefreshDataGrid.
        /// </summary>
        public bool IsDataGridRefreshing
        {
            get
            {
                return !RefreshDataGrid;
            }
        }

        /// <summary>
        /// True only when both timers exist and are running. The start and stop methods raise it
        /// after every change.
        /// </summary>
        public bool IsGridTimerEnabled
        {
            get
            {
                return _gridRefreshTimer != null && _gridRefreshTimer.IsRunning()
                    && _statusRefreshTimer != null && _statusRefreshTimer.IsRunning();
            }
        }

        /// <summary>
        /// Builds two lines, for example "Grid Timer running." followed by "Status Timer stopped.";
        /// AppendLine supplies the line break after the first part only.
        /// </summary>
        public string GridTimerToolTip
        {
            get
            {
                var sb = new StringBuilder("Grid Timer ");
                if (_gridRefreshTimer != null && _gridRefreshTimer.IsRunning())
                {
                    sb.AppendLine("running.");
                }
                else
                {
                    sb.AppendLine("stopped.");
                }

                sb.Append("Status Timer " );

                if (_statusRefreshTimer != null && _statusRefreshTimer.IsRunning())
                {
                    sb.Append("running.");
                }
                else
                {
                    sb.Append("stopped.");
                }

                return sb.ToString();
            }
        }

        public string ProcessLabel
        {
            get
            {
                return _processLabel;
            }
            set
            {
                if (_processLabel != value)
                {
                    _processLabel = value;
                    RaisePropertyChanged(() => ProcessLabel);
                }
            }
        }

        public int PacksInJeopardy
        {
            get
            {
                return _packsInJeopardy;
            }
            set
            {
                if (_packsInJeopardy != value)
                {
                    _packsInJeopardy = value;
                    RaisePropertyChanged(() => PacksInJeopardy);
                }
            }
        }

        public int PacksInBreach
        {
            get
            {
                return _packsInBreach;
            }
            set
            {
                if (_packsInBreach != value)
                {
                    _packsInBreach = value;
                    RaisePropertyChanged(() => PacksInBreach);
                }
            }
        }

        public bool IsComplianceTarget
        {
            get
            {
                return _isComplianceTarget;
            }
            set
            {
                if (_isComplianceTarget != value)
                {
                    _isComplianceTarget = value;
                    RaisePropertyChanged(() => IsComplianceTarget);
                }
            }
        }

        public string ComplianceHeading
        {
            get
            {
                return _complianceHeading;
            }
            set
            {
                if (_complianceHeading != value)
                {
                    _complianceHeading = value;
                    RaisePropertyChanged(() => ComplianceHeading);
                }
            }
        }

        public string CompliancePercentage
        {
            get
            {
                return _compliancePercentage;
            }
            set
            {
                if (_compliancePercentage != value)
                {
                    _compliancePercentage = value;
                    RaisePropertyChanged(() => CompliancePercentage);
                }
            }
        }

        #endregion

        #region Command Methods

        /// <summary>
        /// The flag is set first so that the status reply's SearchGrid actually runs a search
        /// instead of only polling status.
        /// </summary>
        private void ManualRefresh()
        {
            RefreshDataGrid = true;
            GetComplianceStatusRequest();
        }

        /// <summary>
        /// Opens the filter popup with the current Filter. A changed filter comes back through
        /// OnFilterChanged, which searches again.
        /// </summary>
        private void FilterItem()
        {
            NavigateToView("PopupRegion", "ComplianceFilterView", null, Filter);
        }

        /// <summary>
        /// Stops both timers while the settings popup is open. They are restarted only through the
        /// status request that OnModuleSettingClosed sends once the WorkstationFullDTO event
        /// arrives.
        /// </summary>
        private void ModuleSetting()
        {
            StatusRefreshTimerStop();
            GridRefreshTimerStop();
            EventAggregator.GetEvent<Microsoft.Practices.Prism.Events.CompositePresentationEvent<WorkstationFullDTO>>()
                .Subscribe(OnModuleSettingClosed);
            NavigateToViewWithOperatorScan("PopupRegion", "WorkstationSLAAddEditView", new[] { PermissionEnum.SLAModuleSettings });
        }

        /// <summary>
        /// Unsubscribes itself, so each opening of the popup is handled once, then marks the grid
        /// for refresh and re-reads the status so the new workstation settings take effect.
        /// </summary>
        private void OnModuleSettingClosed(WorkstationFullDTO ws)
        {
            RefreshDataGrid = true;
            EventAggregator.GetEvent<Microsoft.Practices.Prism.Events.CompositePresentationEvent<WorkstationFullDTO>>()
                .Unsubscribe(OnModuleSettingClosed);
            GetComplianceStatusRequest();
        }

        /// <summary>
        /// Needs a non-null, non-empty selection. CancelSla also uses it as a guard, and
        /// OnSelectedResultChanged re-evaluates it.
        /// </summary>
        private bool CanCancelSla()
        {
            return SelectedResults != null && SelectedResults.Count() > 0;
        }

        /// <summary>
        /// Stops the status timer so no poll runs during the scan and the dialogs. Each outcome
        /// shown restarts polling: a denied scan restarts it in the notice callback, a declined
        /// confirmation restarts it directly, and a completed cancel restarts it through the status
        /// request.
        /// </summary>
        private void CancelSla()
        {
            if (!CanCancelSla())
            {
                throw new InvalidOperationException();
            }
            StatusRefreshTimerStop();
            AuthorizationService.RaiseOperatorScanRequest(new OperatorRequirements()
            {
                PermissionsRequired = new[] { PermissionEnum.CancelSLA },
                Callback = (bool authorised) => {
                    if (authorised)
                    {
                        var strMsg = "Are you sure you want to cancel SLA tracking for this item?";
                        // The text adapts to the selection size; for example, 3 selected packs
                        // give "these 3 items".
                        if (SelectedResults.Count() > 1)
                        {
                            strMsg = string.Format("Are you sure you want to cancel SLA tracking for these {0} items?",
                                SelectedResults.Count());
                        }
                        RaiseConfirmInteractionRequest("Cancel SLA", strMsg, (bool confirmed) => {
                            if (confirmed)
                            {
                                // Sends the Ids of every selected pack. A missing operator id is
                                // sent as Guid.Empty.
                                DataService.DispatchRequest<CancelCompliancePackRequest, EmptyResponse>(new CancelCompliancePackRequest()
                                {
                                    ComplianceIds = SelectedResults.Select((CompliancePackDTO x) => {
                                        return x.Id;
                                    }).ToList(),
                                    OperatorId = AuthorizationService.OperatorId ?? Guid.Empty
                                }, (EmptyResponse response) => {
                                    // Clears the selection, because the cancelled packs are no
                                    // longer tracked, and sets the refresh flag so the following
                                    // status reply searches again.
                                    SelectedResult = null;
                                    RefreshDataGrid = true;
                                    GetComplianceStatusRequest();
                                });
                            }
                            else
                            {
                                StatusRefreshTimerStart();
                            }
                        }
                        );
                        return;
                    }
                    string str = "You do not have sufficient permission to cancel a SLA";
                    RaiseNotificationRequest("Access Denied", str, "OK", () => {
                        StatusRefreshTimerStart();
                    }
                    );
                }
            });
        }

        /// <summary>
        /// Subscribes before the scan is raised, so an operator event raised during the scan
        /// reaches OnOperatorProcessStarted, which records the Id sent with the save. The status
        /// timer stays stopped until the save reply's status request or the access-denied notice
        /// restarts it.
        /// </summary>
        private void StopStartProcess()
        {
            EventAggregator.GetEvent<Infrastructure.Events.OperatorProcessStartedEvent>().Subscribe(OnOperatorProcessStarted);
            StatusRefreshTimerStop();
            AuthorizationService.RaiseOperatorScanRequest(new OperatorRequirements()
            {
                PermissionsRequired = new[] { PermissionEnum.SetSLA },
                Callback = (bool authorised) => {
                    if (authorised)
                    {
                        DataService.DispatchRequest<SaveComplianceSiteStatusRequest, EmptyResponse>(new SaveComplianceSiteStatusRequest()
                            {
                                SiteStatus = new ComplianceSiteStatusDTO()
                                {
                                    Process = IsSLAStop ? SLAProcessEnum.StopRequired : SLAProcessEnum.StartRequired
                                },
                                OperatorId = scannedOperatorid
                            }, (EmptyResponse response) => {
                                RefreshDataGrid = true;
                                GetComplianceStatusRequest();
                            }
                        );
                        return;
                    }
                    string str = "You do not have sufficient permission to process Items";
                    RaiseNotificationRequest("Access Denied", str, "OK", () => {
                        StatusRefreshTimerStart();
                    }
                    );
                }
            });
        }

        /// <summary>
        /// Unsubscribes itself, so only the first operator event after each StopStartProcess call
        /// is recorded.
        /// </summary>
        private void OnOperatorProcessStarted(OperatorPermissionsDTO oper)
        {
            EventAggregator.GetEvent<Infrastructure.Events.OperatorProcessStartedEvent>().Unsubscribe(OnOperatorProcessStarted);
            scannedOperatorid = oper.Id;
        }

        #endregion

        #region Status Methods

        /// <summary>
        /// Called after every search reply. Summary values are applied only when the response
        /// reports success; otherwise the indicators keep their previous values.
        /// </summary>
        private void GetSummaryData()
        {
            DataService.DispatchRequest<GetComplianceSummaryRequest, ComplianceSummaryResponse>(true, new GetComplianceSummaryRequest(), (ComplianceSummaryResponse response) => {
                if (response.IsSuccess)
                {
                    UpdateSummaryData(response.ComplianceSummary);
                }
            }
            );
        }

        /// <summary>
        /// Turns the summary into the jeopardy, breach and target indicators. The result depends on
        /// the workstation's SLA settings, not only on the counts.
        /// </summary>
        private void UpdateSummaryData(ComplianceSummaryDTO summary)
        {
            int? iTimeline;
            int iPeriod;
            // A summary without a workstation or without an SLATimeline counts as an unconfigured
            // workstation. The notice also stops both timers.
            if (summary.Workstation == null ||
                !(iTimeline = summary.Workstation.SLATimeline).HasValue)
            {
                RaiseInvalidWorkstation();
                return;
            }

            PacksInJeopardy = summary.ItemsInJeopardy;
            PacksInBreach = summary.ItemsInBreach;
            iPeriod = 0;
            // Jeopardy is shown only when there are packs in jeopardy and SLAJeopardy has a value
            // above 0. A null or zero setting hides it whatever the count.
            if (_packsInJeopardy > 0 &&
                ((iTimeline = summary.Workstation.SLAJeopardy).GetValueOrDefault() > iPeriod && iTimeline.HasValue))
            {
                IsJeopardyVisible = true;
            }
            else
            {
                IsJeopardyVisible = false;
            }

            // Breach depends only on the count and is shown for any value above 0.
            if (_packsInBreach > 0)
            {
                IsBreachVisible = true;
            }
            else
            {
                IsBreachVisible = false;
            }

            iPeriod = 0;
            // The target block appears only when SLAPeriod is above 0. A null or zero period hides
            // the target and leaves heading and percentage unchanged.
            if ((iTimeline = summary.Workstation.SLAPeriod).GetValueOrDefault() > iPeriod && iTimeline.HasValue)
            {
                iPeriod = 1;
                // A period of exactly 1 reads "Compliance for today".
                if ((iTimeline = summary.Workstation.SLAPeriod).GetValueOrDefault() == iPeriod && iTimeline.HasValue)
                {
                    ComplianceHeading = "Compliance for today";
                }
                else
                {
                    // For example, SLAPeriod 7 gives "Compliance in last 7 days".
                    ComplianceHeading = string.Concat("Compliance in last ", (iTimeline = summary.Workstation.SLAPeriod).ToString(), " days");
                }
                var percentage = summary.CompliancePercentage;
                // The target counts as missed only when a SLATarget is set and the percentage is
                // below it. For example, 88 against a target of 90 sets false, while a null target
                // always sets true.
                if (percentage < (iTimeline = summary.Workstation.SLATarget).GetValueOrDefault() && iTimeline.HasValue)
                {
                    IsComplianceTarget = false;
                }
                else
                {
                    IsComplianceTarget = true;
                }
                // The percentage is shown as a whole number; for example, 92 gives "92%".
                iPeriod = summary.CompliancePercentage;
                CompliancePercentage = iPeriod.ToString() + "%";
                IsTargetVisible = true;
                return;
            }
            IsTargetVisible = false;
        }

        /// <summary>
        /// Stops the status timer first so a poll cannot fire while this request is pending. The
        /// reply decides whether to search and restart the timers.
        /// </summary>
        private void GetComplianceStatusRequest()
        {
            StatusRefreshTimerStop();
            DataService.DispatchRequest<GetComplianceStatusRequest, ComplianceStatusResponse>(_backgroundSearch, new GetComplianceStatusRequest(), (ComplianceStatusResponse response) => {
                // A reply that arrives after the view was closed starts no timer again.
                if (!IsActive)
                {
                    return;
                }
                // Must run before the branch below, because it sets _displayGridData, which
                // selects the running or the stopped path.
                SetSLADisplay(response);
                if (response.IsValidWorkstation)
                {
                    if (_displayGridData)
                    {
                        SLARunningProcess();
                    }
                    else
                    {
                        SLAStoppedProcess(response.DisplayScreenOnly);
                    }
                }
                else
                {
                    // Returns without restarting the status timer, and RaiseInvalidWorkstation
                    // stops both timers. Polling resumes only when something calls this method
                    // again, such as closing the module settings or a manual refresh.
                    RaiseInvalidWorkstation();
                    return;
                }
                StatusRefreshTimerStart();
            }
            );
        }

        /// <summary>
        /// Maps the server status to the grid flag and the button label. Fields are written
        /// directly, so the two notifications at the end are what update the bindings. Any status
        /// not listed shows its enum name as the label.
        /// </summary>
        private void SetSLADisplay(ComplianceStatusResponse response)
        {
            _complianceStatus = response.ComplianceStatus;
            _pendingDate = response.PendingDate;
            switch (response.ComplianceStatus)
            {
                case SLAProcessEnum.Running:
                case SLAProcessEnum.StopRequired:
                    _displayGridData = true;
                    _processLabel = "Stop Timer";
                    break;
                case SLAProcessEnum.Stopped:
                    _displayGridData = true;
                    _processLabel = "Adjust Stop Time";
                    _pendingDate = response.PendingDate;
                    break;
                case SLAProcessEnum.Default:
                case SLAProcessEnum.StartRequired:
                    _displayGridData = false;
                    _processLabel = "Start Timer";
                    break;
                case SLAProcessEnum.RestartRequired:
                    _displayGridData = false;
                    _processLabel = "Adjust Start Time";
                    break;
                default:
                    _displayGridData = false;
                    _processLabel = response.ComplianceStatus.ToString();
                    break;
            }
            // Keeps the label from being blank for the user.
            if (string.IsNullOrWhiteSpace(_processLabel))
            {
                _processLabel = "Not set";
            }
            RaisePropertyChanged(() => IsSLAStop);
            RaisePropertyChanged(() => ProcessLabel);
        }

        #endregion

        #region Display Methods

        /// <summary>
        /// Stops both timers before the notice, so no further polls or grid refreshes run against a
        /// workstation with no SLA settings.
        /// </summary>
        private void RaiseInvalidWorkstation()
        {
            RefreshStop();
            var str = "There are no SLA display settings configured for this Workstation";
            str = str + Environment.NewLine +
                      Environment.NewLine;
            str += "Please select the settings tab and add the Module Settings";
            RaiseNotificationRequest("Settings", str);
        }

        /// <summary>
        /// Empties the grid to one page with no records and hides the indicators. It stops the grid
        /// timer and leaves RefreshDataGrid set, so the first reply that sees the process running
        /// searches at once.
        /// </summary>
        private void SLAStoppedProcess(bool isDisplayScreen)
        {
            Results.Clear();
            IsTargetVisible = false;
            IsJeopardyVisible = false;
            IsBreachVisible = false;
            TotalNumberOfRecords = 0;
            TotalNumberOfPages = 1;
            PageNumber = 1;

            GridRefreshTimerStop();
            _backgroundSearch = false;
            RefreshDataGrid = true;

            // Display-only workstations never get the notice, and others get it once until the
            // process runs again. While the notice is open the status timer is stopped, and it
            // restarts when the notice is closed.
            if (!isDisplayScreen && !_isStopMessageAcknowledged)
            {
                StatusRefreshTimerStop();
                var str = "The SLA Timer Process is currently stopped";
                if (_pendingDate.HasValue)
                {
                    str = str + Environment.NewLine +
                              Environment.NewLine;
                    str = str + "It is set to resume at " + _pendingDate.Value.ToShortTimeString();
                }
                RaiseNotificationRequest("Process Status", str, () => {
                    _isStopMessageAcknowledged = true;
                    StatusRefreshTimerStart();
                }
                );
            }
            else
            {
                StatusRefreshTimerStart();
            }
        }

        /// <summary>
        /// Clearing the acknowledgement means a later stop shows the notice again. SearchGrid may
        /// skip the search when no refresh is pending, but both timers are started either way.
        /// </summary>
        private void SLARunningProcess()
        {
            _isStopMessageAcknowledged = false;

            SearchGrid();

            StatusRefreshTimerStart();
            GridRefreshTimerStart();
        }

        /// <summary>
        /// Creates the timer on first use, with the rate in milliseconds (for example, 15 seconds
        /// gives 15000). It starts the timer only when it is not already running, so repeated calls
        /// from several reply paths are harmless.
        /// </summary>
        private void StatusRefreshTimerStart()
        {
            if (_statusRefreshTimer == null)
            {
                _statusRefreshTimer = TimerService.Create(_SLAStatusRefreshRate * 1000, RefreshStatusData);
            }
            if (!_statusRefreshTimer.IsRunning())
            {
                _statusRefreshTimer.Start();
            }
            RaisePropertyChanged(() => IsGridTimerEnabled);
            RaisePropertyChanged(() => GridTimerToolTip);
        }

        private void GridRefreshTimerStart()
        {
            if (_gridRefreshTimer == null)
            {
                // Recorded only at creation, for the "every N seconds" text in LastRefresh.
                _statusGridTimerPeriod = _SLAGridRefreshRate;
                _gridRefreshTimer = TimerService.Create(_SLAGridRefreshRate * 1000, RefreshGridData);
            }
            if (!_gridRefreshTimer.IsRunning())
            {
                _gridRefreshTimer.Start();
            }
            RaisePropertyChanged(() => IsGridTimerEnabled);
            RaisePropertyChanged(() => GridTimerToolTip);
        }

        /// <summary>
        /// Marks the request as background before dispatching, so polls are distinguished from
        /// user-triggered status requests.
        /// </summary>
        private void RefreshStatusData()
        {
            _backgroundSearch = true;
            GetComplianceStatusRequest();
        }

        /// <summary>
        /// Does not search by itself. The next status poll sees the flag and searches through
        /// SearchGrid.
        /// </summary>
        private void RefreshGridData()
        {
            RefreshDataGrid = true;
        }

        /// <summary>
        /// Safe to call before the timer exists; it still raises the timer indicator properties.
        /// </summary>
        private void StatusRefreshTimerStop()
        {
            if (_statusRefreshTimer != null)
            {
                _statusRefreshTimer.Stop();
            }
            RaisePropertyChanged(() => IsGridTimerEnabled);
            RaisePropertyChanged(() => GridTimerToolTip);
        }

        private void GridRefreshTimerStop()
        {
            if (_gridRefreshTimer != null)
            {
                _gridRefreshTimer.Stop();
            }
            RaisePropertyChanged(() => IsGridTimerEnabled);
            RaisePropertyChanged(() => GridTimerToolTip);
        }

        /// <summary>
        /// Stops both timers. Used when leaving the view and when the workstation has no SLA
        /// settings.
        /// </summary>
        private void RefreshStop()
        {
            StatusRefreshTimerStop();
            GridRefreshTimerStop();
        }

        #endregion

        #region Filter Save

        /// <summary>
        /// Joins the core path and the file name with a backslash, for example a core path of
        /// C:\Data gives C:\Data\SLAFilterData.xml.
        /// </summary>
        private string GetFilePath()
        {
            return GetCoreFilePath() + @"\" + @"SLAFilterData.xml";
        }

        /// <summary>
        /// Loads the filter saved as XML, using a serializer for the runtime type of Filter, and
        /// copies its values onto a freshly created default filter. Any load error is reported with
        /// its message. The finally block requests the status whether or not the file existed or
        /// loaded, and that reply performs the first search.
        /// </summary>
        private void GetSavedFilterData()
        {
            var strPath = GetFilePath();
            if (string.IsNullOrEmpty(strPath))
            {
                GetComplianceStatusRequest();
                return;
            }
            try
            {
                if (File.Exists(strPath))
                {
                    using (StreamReader sr = new StreamReader(strPath))
                    {
                        XmlSerializer serializer = new XmlSerializer(Filter.GetType());
                        var savedFilter = (CompliancePackFilterDTO)serializer.Deserialize(sr);
                        CreateDefaultFilter((filter) =>
                        {
                            Filter.UniqueCode = savedFilter.UniqueCode;
                            Filter.GIAI = savedFilter.GIAI;
                            Filter.UserCode = savedFilter.UserCode;
                            Filter.Description = savedFilter.Description;
                            Filter.DescriptionFilterType = savedFilter.DescriptionFilterType;
                            Filter.IsPaused = savedFilter.IsPaused;
                            Filter.PageSize = savedFilter.PageSize;
                            // List criteria are copied only when the saved list has entries, so an
                            // empty or missing saved list keeps the default filter's value.
                            if (savedFilter.PriorityList != null && savedFilter.PriorityList.Count > 0)
                            {
                                Filter.PriorityList = savedFilter.PriorityList;
                            }
                            if (savedFilter.TransferPointIds != null && savedFilter.TransferPointIds.Count > 0)
                            {
                                Filter.TransferPointIds = savedFilter.TransferPointIds;
                            }
                            if (savedFilter.PositionDescriptions != null && savedFilter.PositionDescriptions.Count > 0)
                            {
                                Filter.PositionDescriptions = savedFilter.PositionDescriptions;
                            }
                            if (savedFilter.SpecialityIds != null && savedFilter.SpecialityIds.Count > 0)
                            {
                                Filter.SpecialityIds = savedFilter.SpecialityIds;
                            }
                            if (savedFilter.PackItemTypeIds != null && savedFilter.PackItemTypeIds.Any())
                            {
                                Filter.PackItemTypeIds = savedFilter.PackItemTypeIds;
                            }
                            // Marks the filter as not default, because it now carries saved
                            // criteria.
                            Filter.IsDefaultFilter = false;
                        }
                        );
                    }
                }
            }
            catch (Exception ex)
            {
                var str = "This filter could not be loaded" + Environment.NewLine + Environment.NewLine;
                str += ex.Message;
                RaiseNotificationRequest("Error on Load", str);
            }
            finally
            {
                GetComplianceStatusRequest();
            }
        }

        #endregion

        #region Search Methods

        /// <summary>
        /// When the current page comes back empty and is not the first page, it moves back one page
        /// and searches again. For example, if page 3 returns no rows, page 2 is searched; that
        /// reply runs this check again until a page has rows or page 1 is reached.
        /// </summary>
        private void CheckPagedResults(bool isBackgroundSearch)
        {
            if (Results.Count == 0)
            {
                if (PageNumber > 1)
                {
                    PageNumber--;
                    this._backgroundSearch = isBackgroundSearch;
                    Search();
                }
            }
        }

        #endregion

        #region Public Base Methods

        public override string Title
        {
            get { return "Service Level Agreement"; }
        }

        /// <summary>
        /// Forces the refresh flag so the new filter is searched at once. No search runs while grid
        /// data is hidden or the booking grid is shown.
        /// </summary>
        public override void OnFilterChanged(CompliancePackFilterDTO filter)
        {
            base.OnFilterChanged(filter);

            RefreshDataGrid = true;
            SearchGrid();
        }

        /// <summary>
        /// Neither returning to the view nor first loading triggers the base search; the first
        /// search comes from the status reply.
        /// </summary>
        public override bool RefreshWhenNavigatedBackToView
        {
            get { return false; }
        }

        public override bool PerformInitialSearch { get { return false; } }

        /// <summary>
        /// Searches only when the process shows grid data, a refresh is pending and the SLA grid is
        /// selected. Otherwise it clears the background flag so the next request is not treated as
        /// a poll.
        /// </summary>
        void SearchGrid()
        {
            if (_displayGridData && RefreshDataGrid && !IsBookingPriorityGrid)
            {
                Search();
            }
            else
            {
                _backgroundSearch = false;
            }
        }

        /// <summary>
        /// With the booking grid shown it returns without calling the callback. Otherwise it clears
        /// the refresh flag and stops the grid timer for the duration of the request. The reply
        /// hands the results to the base, checks paging, fetches the summary, resets the background
        /// flag, restarts the grid timer and stamps the refresh time.
        /// </summary>
        protected override void DispatchSearchRequest(Action<SearchEntityResponse<CompliancePackDTO>> callback)
        {
            if (IsBookingPriorityGrid)
            {
                return;
            }
            else
            {
                RefreshDataGrid = false;
                GridRefreshTimerStop();
                DataService
                    .DispatchRequest<SearchCompliancePackRequest, CompliancePackSearchResponse>(_backgroundSearch, new SearchCompliancePackRequest
                    {
                        EntityFilter = Filter
                    }, (CompliancePackSearchResponse response) =>
                    {
                        callback(response);
                        // Runs before the background flag is reset, so a step back to an earlier
                        // page is searched in the same mode as the request that came back empty.
                        CheckPagedResults(_backgroundSearch);
                        GetSummaryData();
                        _backgroundSearch = false;
                        // A reply that arrives after the view was closed starts no timer again.
                        if (IsActive)
                            GridRefreshTimerStart();
                        _lastRefresh = DateTime.Now;
                        RaisePropertyChanged(() => LastRefresh);
                    });
            }
        }

        /// <summary>
        /// Resets the per-visit flags and reads both refresh rates before the base navigation runs.
        /// It then chooses the grid: booked-pack views when the booking module is licensed and last
        /// selected, otherwise the SLA path through the saved filter. The field is set directly, so
        /// SetPriorityGrid does not run, and the notifications at the end update the bindings.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            _backgroundSearch = false;
            _isStopMessageAcknowledged = false;
            _SLAGridRefreshRate = SettingService.GetSystemSetting<int>(SystemSettingEnum.BookedPackGridSecondsRefresh);
            _SLAStatusRefreshRate = SettingService.GetSystemSetting<int>(SystemSettingEnum.ComplianceStatusRefreshRate);

            base.OnNavigatedToView(navigationContext, callback);

            AuthorizationService.OnModuleLoaded(ModuleEnum.SLA);

            _showSLAGridSwitch = AuthorizationService.IsBookingModuleLicenced;

            if (_showSLAGridSwitch && AuthorizationService.PriorityGridDisplayType == PriorityGridDisplayTypeEnum.BookedPacks)
            {
                ShowBookingGrid();
                _isBookingPriorityGrid = true;
            }
            else
            {
                _isBookingPriorityGrid = false;
                RefreshDataGrid = true;
                GetSavedFilterData();
            }

            RaisePropertyChanged(() => IsShowSLAGridSwitch);
            RaisePropertyChanged(() => IsBookingPriorityGrid);

            RaisePropertyChanged(() => ShowTrafficLights);

        }

        /// <summary>
        /// Shows the booked-pack priority list and its summary in their own regions, in place of
        /// the SLA grid.
        /// </summary>
        private void ShowBookingGrid()
        {
            NavigateToView("CompliancePriorityDisplayRegion", "BookedPackPriorityView", null, null);
            NavigateToView("CompliancePrioritySummaryDisplayRegion", "BookedPackPrioritySummaryView", null, null);
        }

        /// <summary>
        /// Refreshes the status with the refresh flag set, so the reply searches if the process is
        /// running.
        /// </summary>
        private void ShowSLAGrid()
        {
            RefreshDataGrid = true;
            GetComplianceStatusRequest();
        }

        /// <summary>
        /// Stops both timers before deactivation, so no tick fires against a view that is leaving.
        /// It also deactivates the booked-pack views in both priority regions.
        /// </summary>
        protected override void OnViewDeactivated()
        {
            RefreshStop();
            base.OnViewDeactivated();
            DeactivateViewsInRegion("CompliancePriorityDisplayRegion");
            DeactivateViewsInRegion("CompliancePrioritySummaryDisplayRegion");
        }

        /// <summary>
        /// Re-evaluates the cancel command whenever the selection changes, so its enabled state
        /// follows CanCancelSla.
        /// </summary>
        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();

            _cancelSlaCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Sets the page size from the system default before passing the filter on. A saved filter
        /// loaded afterwards overwrites this value with its own PageSize.
        /// </summary>
        protected override void CreateDefaultFilter(Action<CompliancePackFilterDTO> callback)
        {
            base.CreateDefaultFilter((filter) =>
            {
                filter.PageSize = SettingService.GetSystemSetting<int>(SystemSettingEnum.DefaultGridPageSize);
                callback(filter);
            });
        }
        #endregion

        #region Public Properties - Booking Priority Grid

        /// <summary>
        /// Set on navigation from the booking licence. It is notified only then, because it has no
        /// setter.
        /// </summary>
        public bool IsShowSLAGridSwitch
        {
            get { return _showSLAGridSwitch; }
        }

        /// <summary>
        /// Switching calls SetPriorityGrid before raising the change, so the regions and the stored
        /// preference are updated first.
        /// </summary>
        public bool IsBookingPriorityGrid
        {
            get
            {
                return _isBookingPriorityGrid;
            }
            set
            {
                if (_isBookingPriorityGrid != value)
                {
                    _isBookingPriorityGrid = value;
                    SetPriorityGrid(value);
                    RaisePropertyChanged(() => IsBookingPriorityGrid);
                }
            }
        }

        /// <summary>
        /// Stores the choice on AuthorizationService, where the next navigation reads it to restore
        /// the same grid. Switching to booked packs leaves the timers running, but SearchGrid and
        /// DispatchSearchRequest then skip the SLA search. Switching back removes the booked-pack
        /// views and requests the status, which searches again.
        /// </summary>
        private void SetPriorityGrid(bool isBookingPriorityGrid)
        {
            if (isBookingPriorityGrid)
            {
                AuthorizationService.PriorityGridDisplayType = PriorityGridDisplayTypeEnum.BookedPacks;
                ShowBookingGrid();
            }
            else
            {
                AuthorizationService.PriorityGridDisplayType = PriorityGridDisplayTypeEnum.Compliance;
                DeactivateViewsInRegion("CompliancePriorityDisplayRegion");
                DeactivateViewsInRegion("CompliancePrioritySummaryDisplayRegion");
                ShowSLAGrid();
            }
        }

        #endregion
    }
}
