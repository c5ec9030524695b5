/*
 * Drives the IAP area screen. On navigation it fills the main and pending-pack regions, works out
 * which priority grid to show, reads the session period and subscribes to session-control events.
 * On deactivation it ends any session, unsubscribes and clears every region it filled. Each
 * toolbar function is a DelegateCommand whose handler opens a popup view through
 * NavigateToViewWithOperatorScan with a required permission, and some pass a query naming the
 * calling function. Session state is split between AuthorizationService.IsSessionUser and a
 * restartable timer, while the chosen priority grid lives in
 * AuthorizationService.PriorityGridDisplayType rather than in this class.
 */
using System;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.CrossModule.ViewModels;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.IAP.ViewModels
{
    [Export(typeof(IIAPViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public sealed partial class IAPViewModel : NavigationAwareViewModel,IIAPViewModel
    {
        /// <summary>
        /// One command per toolbar function, each built in the constructor around a private handler
        /// and handed out read-only through the ICommand properties below.
        /// </summary>
        private readonly DelegateCommand _iapTimerCommand;
        private readonly DelegateCommand _processSupplementariesCommand;
        private readonly DelegateCommand _processWorkOrdersCommand;
        private readonly DelegateCommand _batchIssuesCommand;
        private readonly DelegateCommand _editCommentsCommand;
        private readonly DelegateCommand _multipleLabelsCommand;
        private readonly DelegateCommand _processSoftPacksCommand;
        private readonly DelegateCommand _inspectionCommand;
        private readonly DelegateCommand _sessionStartCommand;
        private readonly DelegateCommand _sessionEndCommand;
        private readonly DelegateCommand _vacuumPackingCommand;
        private readonly DelegateCommand _typhoonPackingCommand;
        private readonly DelegateCommand _rejectToWashCommand;
        private readonly DelegateCommand _packExtraProcessCommand;
        private readonly DelegateCommand _packExternalDeconSendCommand;
        private readonly DelegateCommand _packExternalDeconReturnCommand;

        /// <summary>
        /// Read from system settings on each navigation and multiplied by 60,000 in
        /// SessionStartTimer, so it is taken as minutes.
        /// </summary>
        private int _sessionPeriod;
        /// <summary>
        /// Null until the first session start; after that it is stopped and replaced, never cleared
        /// back to null.
        /// </summary>
        private TimerInstance _sessionUserTimer;

        /// <summary>
        /// These three are set in OnNavigatedToView from the booking licence and the
        /// alternative-grid setting; only the last one can also change later, through its setter.
        /// </summary>
        private bool _showPriorityGridOptions;
        private bool _showPriorityToggle;
        private bool _isAlternativePriorityGrid;

        [Import]
        public ICommonViewModel CommonViewModel { get; set; }

        /// <summary>
        /// No command gets a can-execute delegate, so every command can always execute; the Allowed
        /// properties below are not consulted by the commands themselves.
        /// </summary>
        [ImportingConstructor]
        public IAPViewModel()
        {
            _iapTimerCommand = new DelegateCommand(IapTimer);
            _processSupplementariesCommand = new DelegateCommand(ProcessSupplementaries);
            _processWorkOrdersCommand = new DelegateCommand(ProcessWorkOrders);
            _batchIssuesCommand = new DelegateCommand(BatchIssues);
            _editCommentsCommand = new DelegateCommand(EditComments);
            _multipleLabelsCommand = new DelegateCommand(MultipleLabels);
            _processSoftPacksCommand = new DelegateCommand(ProcessSoftPacks);
            _inspectionCommand = new DelegateCommand(Inspection);
            _sessionStartCommand = new DelegateCommand(SessionStart);
            _sessionEndCommand = new DelegateCommand(SessionEnd);
            _vacuumPackingCommand = new DelegateCommand(VacuumPacking);
            _typhoonPackingCommand = new DelegateCommand(TyphoonPacking);
            _rejectToWashCommand = new DelegateCommand(RejectToWash);
            _packExtraProcessCommand = new DelegateCommand(PackExtraProcess);
            _packExternalDeconSendCommand = new DelegateCommand(PackExternalDeconSend);
            _packExternalDeconReturnCommand = new DelegateCommand(PackExternalDeconReturn);
        }

        #region ICommand Properties

        public System.Windows.Input.ICommand IAPTimerCommand
        {
            get
            {
                return _iapTimerCommand;
            }
        }

        public System.Windows.Input.ICommand ProcessSupplementariesCommand
        {
            get
            {
                return _processSupplementariesCommand;
            }
        }

        public System.Windows.Input.ICommand ProcessWorkOrderCommand
        {
            get
            {
                return _processWorkOrdersCommand;
            }
        }

        public System.Windows.Input.ICommand BatchIssuesCommand
        {
            get
            {
                return _batchIssuesCommand;
            }
        }

        public System.Windows.Input.ICommand EditCommentsCommand
        {
            get
            {
                return _editCommentsCommand;
            }
        }

        public System.Windows.Input.ICommand MultipleLabelsCommand
        {
            get
            {
                return _multipleLabelsCommand;
            }
        }

        public System.Windows.Input.ICommand ProcessSoftPacksCommand
        {
            get
            {
                return _processSoftPacksCommand;
            }
        }

        public System.Windows.Input.ICommand InspectionCommand
        {
            get
            {
                return _inspectionCommand;
            }
        }
        
        public System.Windows.Input.ICommand SessionStartCommand
        {
            get
            {
                return _sessionStartCommand;
            }
        }

        public System.Windows.Input.ICommand SessionEndCommand
        {
            get
            {
                return _sessionEndCommand;
            }
        }

        public System.Windows.Input.ICommand VacuumPackingCommand
        {
            get
            {
                return _vacuumPackingCommand;
            }
        }

        public System.Windows.Input.ICommand TyphoonPackingCommand
        {
            get
            {
                return _typhoonPackingCommand;
            }
        }

        public System.Windows.Input.ICommand RejectToWashCommand
        {
            get
            {
                return _rejectToWashCommand;
            }
        }

        public System.Windows.Input.ICommand PackExtraProcessCommand
        {
            get
            {
                return _packExtraProcessCommand;
            }
        }

        public System.Windows.Input.ICommand PackExternalDeconSendCommand
        {
            get
            {
                return _packExternalDeconSendCommand;
            }
        }

        public System.Windows.Input.ICommand PackExternalDeconReturnCommand
        {
            get
            {
                return _packExternalDeconReturnCommand;
            }
        }

        #endregion

         #region Authorize UI

        /// <summary>
        /// Each Allowed property queries SettingService on every read instead of caching, and no
        /// change notification is raised for any of them, so a binding only sees a new setting
        /// value when it reads again.
        /// </summary>
        public bool IsTimerAllowed
        {
            get
            {
                return SettingService.GetBooleanSetting(SettingEnum.IAPTimerAllowed);
            }
        }

        /// <summary>
        /// True when at least one member of the group is allowed; for example, with only the assist
        /// setting on, the group is still shown.
        /// </summary>
        public bool IsFunctionsGroupAllowed
        {
            get
            {
                return IsLocateAllowed || IsMissingAllowed || IsLockGroupAllowed || IsPrioritiesGroupAllowed || IsNonConformAllowed ||
                       IsAssistAllowed;
            }
        }
        /// <summary>
        /// Two members here, ad-hoc set checking and external decon, also need an
        /// AuthorizationService function, so their setting alone can leave this group hidden.
        /// </summary>
        public bool IsIAPFunctionsGroupAllowed
        {
            get
            {
                return IsProcessSupplementariesAllowed || IsProcessWorkOrderAllowed || IsBatchIssuesAllowed || IsSoftPacksAllowed ||
                       IsInspectionAllowed || IsAdHocSetCheckingAllowed || IsVacuumPackingAllowed || IsTyphoonPackingAllowed ||
                       IsRejectToWashAllowed || IsPackExtraProcessAllowed || IsPackExternalDeconAllowed;
            }
        }

        public bool IsLocateAllowed
        {
            get
            {
                return SettingService.GetBooleanSetting(SettingEnum.IAPLocateAllowed);
            }
        }

        public bool IsMissingAllowed
        {
            get
            {
                return SettingService.GetBooleanSetting(SettingEnum.IAPMissingAllowed);
            }
        }

        /// <summary>
        /// Either permission is enough to show the lock group; each button still has its own
        /// setting.
        /// </summary>
        public bool IsLockGroupAllowed
        {
            get
            {
                return IsLockAllowed || IsUnlockAllowed;
            }
        }

        public bool IsLockAllowed
        {
            get
            {
                return SettingService.GetBooleanSetting(SettingEnum.IAPLockAllowed);
            }
        }

        public bool IsUnlockAllowed
        {
            get
            {
                return SettingService.GetBooleanSetting(SettingEnum.IAPUnlockAllowed);
            }
        }

        public bool IsPrioritiesGroupAllowed
        {
            get
            {
                return IsTemporaryPriorityAllowed || IsPermanentPriorityAllowed || IsRemovePriorityAllowed;
            }
        }

        public bool IsTemporaryPriorityAllowed
        {
            get
            {
                return SettingService.GetBooleanSetting(SettingEnum.IAPTemporaryPriorityAllowed);
            }
        }

        public bool IsPermanentPriorityAllowed
        {
            get
            {
                return SettingService.GetBooleanSetting(SettingEnum.IAPPermanentPriorityAllowed);
            }
        }

        public bool IsRemovePriorityAllowed
        {
            get
            {
                return SettingService.GetBooleanSetting(SettingEnum.IAPRemovePriorityAllowed);
            }
        }

        public bool IsAssistAllowed
        {
            get
            {
                return SettingService.GetBooleanSetting(SettingEnum.IAPAssistAllowed);
            }
        }

        public bool IsNonConformAllowed
        {
            get
            {
                return SettingService.GetBooleanSetting(SettingEnum.IAPNonConformAllowed);
            }
        }

        public bool IsProcessSupplementariesAllowed
        {
            get
            {
                return SettingService.GetBooleanSetting(SettingEnum.IAPProcessSupplementariesAllowed);
            }
        }

        public bool IsProcessWorkOrderAllowed
        {
            get
            {
                return SettingService.GetBooleanSetting(SettingEnum.IAPProcessWorkOrderAllowed);
            }
        }

        public bool IsBatchIssuesAllowed
        {
            get
            {
                return SettingService.GetBooleanSetting(SettingEnum.IAPBatchIssuesAllowed);
            }
        }

        public bool IsSoftPacksAllowed
        {
            get
            {
                return SettingService.GetBooleanSetting(SettingEnum.IAPSoftPacksAllowed);
            }
        }

        public bool IsInspectionAllowed
        {
            get
            {
                return SettingService.GetBooleanSetting(SettingEnum.IAPInspectionAllowed);
            }
        }

        /// <summary>
        /// Needs both the set-checking function from AuthorizationService and the IAP setting;
        /// either one false hides the function.
        /// </summary>
        public bool IsAdHocSetCheckingAllowed
        {
            get
            {
                return (AuthorizationService.HasSetCheckingFunction && SettingService.GetBooleanSetting(SettingEnum.IAPAdHocSetCheckingAllowed));
            }
        }

        public bool IsVacuumPackingAllowed
        {
            get
            {
                return SettingService.GetBooleanSetting(SettingEnum.IAPVacuumPackingAllowed);
            }
        }

        public bool IsTyphoonPackingAllowed
        {
            get
            {
                return SettingService.GetBooleanSetting(SettingEnum.IAPTyphoonPackingAllowed);
            }
        }

        public bool IsRejectToWashAllowed
        {
            get
            {
                return SettingService.GetBooleanSetting(SettingEnum.IAPRejectToWashAllowed);
            }
        }

        /// <summary>
        /// Reads the Common setting rather than an IAP-specific one, so the same switch also
        /// applies wherever else that setting is read.
        /// </summary>
        public bool IsPackExtraProcessAllowed
        {
            get
            {
                return SettingService.GetBooleanSetting(SettingEnum.CommonPackExtraProcessAllowed);
            }
        }

        /// <summary>
        /// Needs both the implant function and the Common setting, and gates both the send and the
        /// return commands.
        /// </summary>
        public bool IsPackExternalDeconAllowed
        {
            get
            {
                return AuthorizationService.HasImplantFunction && SettingService.GetBooleanSetting(SettingEnum.CommonPackExternalDeconAllowed);
            }
        }

        public bool IsLabelsListsGroupAllowed
        {
            get
            {
                return IsEditCommentsAllowed || IsMultipleLabelsAllowed || IsCheckListAllowed || IsLabelsAllowed || IsTagLabelPrintingAllowed;
            }
        }

        public bool IsEditCommentsAllowed
        {
            get
            {
                return SettingService.GetBooleanSetting(SettingEnum.IAPEditCommentsAllowed);
            }
        }

        public bool IsMultipleLabelsAllowed
        {
            get
            {
                return SettingService.GetBooleanSetting(SettingEnum.IAPMultipleLabelsAllowed);
            }
        }

        public bool IsCheckListAllowed
        {
            get
            {
                return SettingService.GetBooleanSetting(SettingEnum.IAPCheckListAllowed);
            }
        }

        public bool IsLabelsAllowed
        {
            get
            {
                return SettingService.GetBooleanSetting(SettingEnum.IAPLabelsAllowed);
            }
        }

        public bool IsTagLabelPrintingAllowed
        {
            get
            {
                return SettingService.GetBooleanSetting(SettingEnum.IAPTagLabelPrintingAllowed);
            }
        }

        public bool IsSessionUserAllowed
        {
            get
            {
                return SettingService.GetBooleanSetting(SettingEnum.IAPSessionUserAllowed);
            }
        }

        /// <summary>
        /// Reflects AuthorizationService rather than a field here; SessionStartTimer and SessionEnd
        /// change the service flag and then raise this property's change.
        /// </summary>
        public bool IsSessionUser
        {
            get
            {
                return AuthorizationService.IsSessionUser;
            }
        }

        public bool IsMessageAllowed
        {
            get
            {
                return SettingService.GetBooleanSetting(SettingEnum.IAPMessagesAllowed);
            }
        }

        public bool IsStatisticsAllowed
        {
            get
            {
                return SettingService.GetBooleanSetting(SettingEnum.IAPStatisticsAllowed);
            }
        }

        public bool IsTheatreGroupSummaryAllowed
        {
            get
            {
                return SettingService.GetBooleanSetting(SettingEnum.IAPTheatreGroupSummaryAllowed);
            }
        }

        public bool IsBookingAvailable
        {
            get
            {
                return AuthorizationService.IsBookingModuleLicenced;
            }
        }

        /// <summary>
        /// Order matters: the base runs first, then the fixed regions are filled, and only then is
        /// the priority grid chosen and shown, since ShowPriorityGridType clears and refills the
        /// priority regions.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
            AuthorizationService.OnModuleLoaded((ModuleEnum.IAP));
            NavigateToView( "IAPMainDisplayRegion","IAPMainView");
            NavigateToView("PendingPackDisplayRegion", "IAPPendingPackView");
            // Grid options are offered when either the booking licence or the alternative-grid
            // setting is on.
            _showPriorityGridOptions = AuthorizationService.IsBookingModuleLicenced ||SettingService.GetBooleanSetting(SettingEnum.IAPUseAlternativePriorityGrid);
            // XOR shows the toggle only when exactly one is true. For example, licence true and
            // setting false gives options and toggle; both true gives options without toggle; both
            // false gives neither.
            _showPriorityToggle = AuthorizationService.IsBookingModuleLicenced ^ SettingService.GetBooleanSetting(SettingEnum.IAPUseAlternativePriorityGrid);
            // A display type stored earlier in AuthorizationService is kept only when options are
            // offered and the type is not None; otherwise it is reset to None so the default grid
            // is shown.
            if (_showPriorityGridOptions && AuthorizationService.PriorityGridDisplayType != PriorityGridDisplayTypeEnum.None)
            {
                // The field is set directly rather than through the setter, because the setter
                // would call SetPriorityGrid and overwrite the stored display type with one
                // derived from the licence.
                _isAlternativePriorityGrid = true;
                this.RaisePropertyChanged(() => IsAlternativePriorityGrid);
            }
            else
            {
                _isAlternativePriorityGrid = false;
                this.RaisePropertyChanged(() => IsAlternativePriorityGrid);
                // Resetting here also covers a type left over from an earlier visit when options
                // are no longer offered.
                AuthorizationService.PriorityGridDisplayType = PriorityGridDisplayTypeEnum.None;
            }
            // Runs in both branches so the priority region always matches the display type settled
            // above.
            ShowPriorityGridType();

            _sessionPeriod = SettingService.GetSystemSetting<int>(SystemSettingEnum.IAPSessionPeriod);

            // Matched by the Unsubscribe in OnViewDeactivated; without it, this dropped instance
            // would keep receiving session events.
            EventAggregator.GetEvent<SessionUserControlEvent>().Subscribe(OnSessionEvent);
        }

        /// <summary>
        /// Only the bookings grid fills the summary region; the other cases in ShowPriorityGridType
        /// clear it.
        /// </summary>
        private void ShowBookingGrid()
        {
            NavigateToView("IAPPriorityDisplayRegion", "BookedPackPriorityView");
            NavigateToView("IAPPrioritySummaryDisplayRegion", "BookedPackPrioritySummaryView");
        }

        private void ShowPriorityGrid()
        {
            NavigateToView("IAPPriorityDisplayRegion", "ModulePackPriorityView");
        }

        private void ShowPacksInAreaGrid()
        {
            NavigateToView("IAPPriorityDisplayRegion", "ModulePacksInAreaView");
        }

        protected override void OnViewDeactivated()
        {
            // Ending the session first stops the timer and clears IsSessionUser before the view
            // goes, so a pending timeout cannot call SessionEnd after the view has left.
            SessionEnd();
            EventAggregator.GetEvent<SessionUserControlEvent>().Unsubscribe(OnSessionEvent);
            base.OnViewDeactivated();
            // Clears each of the four regions filled while this view was active.
            DeactivateViewsInRegion("IAPMainDisplayRegion");
            DeactivateViewsInRegion("PendingPackDisplayRegion");
            DeactivateViewsInRegion("IAPPriorityDisplayRegion");
            DeactivateViewsInRegion("IAPPrioritySummaryDisplayRegion");
        }

        #endregion 

        #region Command Methods

        /// <summary>
        /// Each handler passes a region, a view name and the required permissions to
        /// NavigateToViewWithOperatorScan; they differ only in view, permission and optional query.
        /// </summary>
        private void IapTimer()
        {
            NavigateToViewWithOperatorScan("PopupRegion", "IAPTimerView", new[] { PermissionEnum.CoreIAPTimer });
        }

        private void ProcessSupplementaries()
        {
            NavigateToViewWithOperatorScan("PopupRegion", "IAPProcessSupplementariesView", new[] { PermissionEnum.CoreIAPSupplementaries });
        }

        private void ProcessWorkOrders()
        {
            NavigateToViewWithOperatorScan("PopupRegion", "ProcessWorkOrderView", new[] { PermissionEnum.CoreIAPWorkOrder });
        }

        private void BatchIssues()
        {
            NavigateToViewWithOperatorScan("PopupRegion", "IAPBatchIssueView", new[] { PermissionEnum.CoreIAPBatchIssues });
        }

        private void ProcessSoftPacks()
        {
            NavigateToViewWithOperatorScan("PopupRegion", "SelectSoftPackView", new[] { PermissionEnum.CoreIAPSoftPacks });
        }

        private void Inspection()
        {
            NavigateToViewWithOperatorScan("PopupRegion", "InspectionView", new[] { PermissionEnum.CoreIAPInspection }); 
        }

        private void VacuumPacking()
        {
            // Vacuum and typhoon packing open the same search view and differ only in this
            // FromFunction value and the permission.
            var navigationQuery = new Microsoft.Practices.Prism.UriQuery
                                  {{"FromFunction", AlternativePackingMethodEnum.VacuumPack.ToString()}};

            NavigateToViewWithOperatorScan("PopupRegion", "IAPAlternativePackingSearchView", new[] { PermissionEnum.CoreIAPVacuumPack }, navigationQuery);
        }

        private void TyphoonPacking()
        {
            var navigationQuery = new Microsoft.Practices.Prism.UriQuery()
                                  {{"FromFunction", AlternativePackingMethodEnum.Typhoon.ToString()}};

            NavigateToViewWithOperatorScan("PopupRegion", "IAPAlternativePackingSearchView", new[] { PermissionEnum.CoreIAPTyphoonPack }, navigationQuery);
        }

        private void RejectToWash()
        {
            NavigateToViewWithOperatorScan("PopupRegion", "RejectToWashView", new[] { PermissionEnum.CoreIAPRejectToWash });
        }

        private void PackExtraProcess()
        {
            // The three pack-search handlers share PackSearchResultView, with FromFunction fixed
            // to the literal IAP and SearchFunction choosing the behaviour.
            var navigationQuery = new Microsoft.Practices.Prism.UriQuery
                              {
                                  {"FromFunction", "IAP"},
                                  {"SearchFunction", PackSearchFunctionTypeEnum.PackExtraProcess.ToString()}
                              };
            NavigateToViewWithOperatorScan("PopupRegion", "PackSearchResultView", new[] { PermissionEnum.CoreCommonExtraProcess }, navigationQuery);
        }

        private void PackExternalDeconSend()
        {
            var navigationQuery = new Microsoft.Practices.Prism.UriQuery
                              {
                                  {"FromFunction", "IAP"},
                                  {"SearchFunction", PackSearchFunctionTypeEnum.PackExternalDeconSend.ToString()}
                              };
            NavigateToViewWithOperatorScan("PopupRegion", "PackSearchResultView", new[] { PermissionEnum.CoreDecontaminationSend }, navigationQuery);
        }

        private void PackExternalDeconReturn()
        {
            var navigationQuery = new Microsoft.Practices.Prism.UriQuery
                              {
                                  {"FromFunction", "IAP"},
                                  {"SearchFunction", PackSearchFunctionTypeEnum.PackExternalDeconReturn.ToString()}
                              };
            NavigateToViewWithOperatorScan("PopupRegion", "PackSearchResultView", new[] { PermissionEnum.CoreDecontaminationSend }, navigationQuery);
        }

        /// <summary>
        /// Opens the pack comment search, as the common pack comment command does, after an
        /// operator scan with the pack comment permission.
        /// </summary>
        private void EditComments()
        {
            NavigateToViewWithOperatorScan("PopupRegion", "PackCommentEditSearchResultView", new[] { PermissionEnum.CSSADEnterPackComnt });
        }

        private void MultipleLabels()
        {
            NavigateToViewWithOperatorScan("PopupRegion", "IAPPrintMultipleLabelView", new[] { PermissionEnum.CoreIAPLabelPrinting });
        }

        /// <summary>
        /// The session starts only inside the scan callback; when permission is denied, a
        /// notification is shown and the session state is left unchanged.
        /// </summary>
        private void SessionStart()
        {
            AuthorizationService.RaiseOperatorScanRequest(new OperatorRequirements
                                                          {
                                                              PermissionsRequired = new[] { PermissionEnum.CoreIAPSession },
                                                              Callback = hasPermission =>
                                                                         {
                                                                             if (!hasPermission)
                                                                             {
                                                                                 RaiseNotificationRequest("Access Denied", "You do not have sufficient permissions to access this function");
                                                                                 return;
                                                                             }

                                                                             SessionStartTimer();
                                                                         },
                                                          });
        }

        /// <summary>
        /// Any running timer is stopped before being replaced, so an old one cannot fire
        /// SessionTimedOut later. With a period of 15 the new timer gets 15 × 1000 × 60 = 900,000
        /// ms. The product is int, so a period of 35,792 or more overflows.
        /// </summary>
        private void SessionStartTimer()
        {
            if (_sessionUserTimer != null)
                _sessionUserTimer.Stop();
            _sessionUserTimer = TimerService.Create(_sessionPeriod * 1000 * 60, SessionTimedOut);
            _sessionUserTimer.Start();
            // The flag is set only after the timer is running, and the change is raised so
            // IsSessionUser bindings update.
            AuthorizationService.IsSessionUser = true;
            this.RaisePropertyChanged(() => IsSessionUser);
        }

        /// <summary>
        /// Restarts the full period only while a session is active; with no session, refresh and
        /// resume events do nothing rather than start one.
        /// </summary>
        private void SessionRefreshTimer()
        {
            if (AuthorizationService.IsSessionUser)
                SessionStartTimer();
        }

        /// <summary>
        /// Works when no timer was ever created, and always clears the flag and calls
        /// OnOperatorProcessComplete, even when no session was active, as on deactivation.
        /// </summary>
        private void SessionEnd()
        {
            if(_sessionUserTimer!=null)
                _sessionUserTimer.Stop();
            AuthorizationService.IsSessionUser = false;
            AuthorizationService.OnOperatorProcessComplete();
            this.RaisePropertyChanged(() => IsSessionUser);
        }

        /// <summary>
        /// Passed to TimerService.Create as the expiry callback, so a timeout ends the session
        /// exactly as a manual end does.
        /// </summary>
        private void SessionTimedOut()
        {
           SessionEnd();
        }

        /// <summary>
        /// Stops the timer but leaves IsSessionUser true; a later resume goes through
        /// SessionRefreshTimer and restarts the full period, not the time left.
        /// </summary>
        private void SessionPaused()
        {
            if (_sessionUserTimer != null)
                _sessionUserTimer.Stop();
        }

        /// <summary>
        /// Refresh and resume are handled alike; any value not listed falls to the default and ends
        /// the session.
        /// </summary>
        private void OnSessionEvent(SessionUserControlEnum eventType)
        {
            switch (eventType)
            {
                case SessionUserControlEnum.OnSessionTimerRefreshed:
                    SessionRefreshTimer();
                    break;
                case SessionUserControlEnum.OnSessionTimerPaused:
                    SessionPaused();
                    break;
                case SessionUserControlEnum.OnSessionTimerResumed:
                    SessionRefreshTimer();
                    break;
                case SessionUserControlEnum.OnSessionTimerEnded:
                    SessionEnd();
                    break;
                default:
                    SessionEnd();
                    break;
            }
        }

        #endregion

        #region Priority Grid Toggle
        /// <summary>
        /// No change notification is raised for this or ShowPriorityToggle; both are set in
        /// OnNavigatedToView.
        /// </summary>
        public bool ShowPriorityGridOptions
        {
            get { return _showPriorityGridOptions; }
        }

        public bool ShowPriorityToggle
        {
            get { return _showPriorityToggle ; }
        }

        /// <summary>
        /// The value lives in AuthorizationService, not in this view model, which is why
        /// OnNavigatedToView can read back a type chosen earlier.
        /// </summary>
        public PriorityGridDisplayTypeEnum SelectedPriorityGridType
        {
            get { return AuthorizationService.PriorityGridDisplayType; }
            set
            {
                // The equality guard avoids clearing and refilling the priority regions when the
                // same type is chosen again.
                if (AuthorizationService.PriorityGridDisplayType == value)
                    return;
                AuthorizationService.PriorityGridDisplayType = value;
                this.RaisePropertyChanged(() => SelectedPriorityGridType);
                ShowPriorityGridType();
            }
        }

        /// <summary>
        /// The setter maps the flag to a display type through SetPriorityGrid, but it raises no
        /// change for SelectedPriorityGridType.
        /// </summary>
        public bool IsAlternativePriorityGrid
        {
            get
            {
                return _isAlternativePriorityGrid;
            }
            set
            {
                if (_isAlternativePriorityGrid == value) return;
                _isAlternativePriorityGrid = value;
                SetPriorityGrid(value);
                this.RaisePropertyChanged(() => IsAlternativePriorityGrid);
            }
        }

        /// <summary>
        /// False maps to None. True maps to Bookings when the booking module is licensed and to
        /// Module otherwise, so the toggle cannot reach Bookings without the licence.
        /// </summary>
        private void SetPriorityGrid(bool isAlternativePriorityGrid)
        {
            if (!isAlternativePriorityGrid)
            {
                AuthorizationService.PriorityGridDisplayType = PriorityGridDisplayTypeEnum.None;
            }
            else if (AuthorizationService.IsBookingModuleLicenced)
            {
                AuthorizationService.PriorityGridDisplayType = PriorityGridDisplayTypeEnum.Bookings;
            }
            else
            {
                AuthorizationService.PriorityGridDisplayType = PriorityGridDisplayTypeEnum.Module;
            }
            ShowPriorityGridType();
        }

        /// <summary>
        /// The priority region is cleared first so views never stack. Module shows the
        /// packs-in-area grid, and None or any other value falls to the default module priority
        /// grid.
        /// </summary>
        private void ShowPriorityGridType()
        {
            DeactivateViewsInRegion("IAPPriorityDisplayRegion");
            switch (AuthorizationService.PriorityGridDisplayType)
            {
                case PriorityGridDisplayTypeEnum.Bookings:
                    ShowBookingGrid();
                    break;
                case PriorityGridDisplayTypeEnum.Module:
                    // The summary region is only filled by the bookings grid, so it is cleared
                    // here to drop a summary left from an earlier Bookings choice.
                    DeactivateViewsInRegion("IAPPrioritySummaryDisplayRegion");
                    ShowPacksInAreaGrid();
                    break;
                default:
                    DeactivateViewsInRegion("IAPPrioritySummaryDisplayRegion");
                    ShowPriorityGrid();
                    break;
            }
        }
        #endregion
    }
}
