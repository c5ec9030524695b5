using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.CrossModule.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Loan;
using SyvaVan.Common.Requests.Transfer;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Loan;
using SyvaVan.Common.Responses.Transfer;
using SyvaVan.Common.TransferObjects.Loan;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.TransferObjects.Transfer;

namespace SyvaVan.Client.Modules.LoanKit.ViewModels
{
    /// <summary>
    /// The loan kit view model.
    /// </summary>
    [Export(typeof(ILoanKitModuleViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public partial class LoanKitModuleViewModel : SearchResultsViewModel<LoanKitFilterDTO, LoanKitHeaderDTO>, ILoanKitModuleViewModel
    {
        /// <summary>
        /// The add command.
        /// </summary>
        private readonly DelegateCommand _addCommand;

        /// <summary>
        /// The edit command.
        /// </summary>
        private readonly DelegateCommand _editCommand;

        /// <summary>
        /// Function command used to trigger the quick find filter operation on the loan kit
        /// </summary>
        private readonly DelegateCommand _quickFindFilterCommand;

        /// <summary>
        /// Command used to clear the quick filter being applied to the loan kit list
        /// </summary>
        private readonly DelegateCommand _clearQuickFilterCommand;

        /// <summary>
        /// Function command used to trigger the filter operation on the loan kit for the list
        /// </summary>
        private readonly DelegateCommand _filterCommand;

        /// <summary>
        /// The view history command.
        /// </summary>
        private readonly DelegateCommand _viewHistoryCommand;

        /// <summary>
        /// The session start command.
        /// </summary>
        private readonly DelegateCommand _sessionStartCommand;

        /// <summary>
        /// The session end command.
        /// </summary>
        private readonly DelegateCommand _sessionEndCommand;

        /// <summary>
        /// The command used to trigger the consultant management function
        /// </summary>
        private readonly DelegateCommand _consultantManageCommand;

        /// <summary>
        /// The command used to trigger the procedure management function
        /// </summary>
        private readonly DelegateCommand _procedureManageCommand;

        /// <summary>
        /// The command used to trigger the reporting of the Pack History
        /// </summary>
        private readonly DelegateCommand _reportPackHistoryCommand;

        /// <summary>
        /// The command used to trigger the reporting of the Tray Duration
        /// </summary>
        private readonly DelegateCommand _reportPackDurationCommand;

        /// <summary>
        /// The command used to trigger the viewing the loan kit transaction history
        /// </summary>
        private readonly DelegateCommand _viewArchiveCommand;

        /// <summary>
        /// The length of time before sessions are auto ended.
        /// </summary>
        private int _sessionPeriod;

        /// <summary>
        /// The timer used to enforce passing sessions.
        /// </summary>
        private TimerInstance _sessionUserTimer;

        /// <summary>
        /// The current quick find filter code.
        /// </summary>
        private string _quickFindFilter;


        /// <summary>
        /// Initializes a new instance of the <see cref="LoanKitModuleViewModel"/> class.
        /// </summary>
        [ImportingConstructor]
        public LoanKitModuleViewModel()
        {
            //no parameters are taken by these commands they are used simply
            _addCommand =
                new DelegateCommand(Add);
            // Edit is only enabled when CanEdit holds, so OnSelectedResultChanged must raise
            // CanExecuteChanged on this command or the button stays in its old state.
            _editCommand =
                new DelegateCommand(Edit, CanEdit);
            _quickFindFilterCommand =
                new DelegateCommand(QuickFilter);
            _clearQuickFilterCommand =
                new DelegateCommand(ClearQuickFilter);
            _filterCommand =
                new DelegateCommand(FilterLoanKit);
            // View history shares the single-selection rule of edit; its enabled state is
            // refreshed together with edit whenever the selection changes.
            _viewHistoryCommand =
                new DelegateCommand(ViewHistory, CanViewHistory);
            _consultantManageCommand =
                new DelegateCommand(ManageConsultant);
            _procedureManageCommand =
                new DelegateCommand(ManageProcedure);
            _sessionStartCommand =
                new DelegateCommand(SessionStart);
            _sessionEndCommand =
                new DelegateCommand(SessionEnd);
            _reportPackHistoryCommand =
                new DelegateCommand(ReportPackHistory);
            _reportPackDurationCommand =
                new DelegateCommand(ReportPackDuration);
            _viewArchiveCommand =
                new DelegateCommand(ViewArchive);
        }

        /// <summary>
        /// Gets / sets the view model containing the common commands.
        /// </summary>
        [Import]
        public ICommonViewModel CommonViewModel { get; set; }

        /// <summary>
        /// Gets the add command.
        /// </summary>
        public ICommand AddCommand
        {
            get { return _addCommand; }
        }

        /// <summary>
        /// Gets the edit command.
        /// </summary>
        public ICommand EditCommand
        {
            get { return _editCommand; }
        }

        /// <summary>
        /// Gets the quick find filter loan kit command.
        /// </summary>
        public ICommand QuickFindFilterCommand
        {
            get { return _quickFindFilterCommand; }
        }

        /// <summary>
        /// Gets the clear quick filter command.
        /// </summary>
        public ICommand ClearQuickFilterCommand
        {
            get { return _clearQuickFilterCommand; }
        }

        /// <summary>
        /// Gets the filter loan kit command.
        /// </summary>
        public ICommand FilterCommand
        {
            get { return _filterCommand; }
        }

        /// <summary>
        /// Gets the view history command.
        /// </summary>
        public ICommand ViewHistoryCommand
        {
            get { return _viewHistoryCommand; }
        }

        /// <summary>
        /// Gets the session start command.
        /// </summary>
        public ICommand SessionStartCommand
        {
            get { return _sessionStartCommand; }
        }

        /// <summary>
        /// Gets the session end command.
        /// </summary>
        public ICommand SessionEndCommand
        {
            get { return _sessionEndCommand; }
        }

        /// <summary>
        /// Gets the consultant management function.
        /// </summary>
        public ICommand ConsultantManageCommand
        {
            get { return _consultantManageCommand; }
        }

        /// <summary>
        /// Gets the procedure management function.
        /// </summary>
        public ICommand ProcedureManageCommand
        {
            get { return _procedureManageCommand; }
        }

        /// <summary>
        /// Gets the command to report the pack history.
        /// </summary>
        public ICommand ReportPackHistoryCommand
        {
            get { return _reportPackHistoryCommand; }
        }

        /// <summary>
        /// Gets the command to report the pack duration.
        /// </summary>
        public ICommand ReportPackDurationCommand
        {
            get { return _reportPackDurationCommand; }
        }

        /// <summary>
        /// Gets the command used to view the archived track data
        /// </summary>
        public ICommand ViewArchiveCommand
        {
            get { return _viewArchiveCommand; }
        }

        /// <summary>
        /// Gets whether sessions are allowed.
        /// </summary>
        public bool IsSessionUserAllowed
        {
            get { return SettingService.GetBooleanSetting(SettingEnum.SessionsAllowed); }
        }

        /// <summary>
        /// Gets whether users are allowed to start session.
        /// </summary>
        public bool IsSessionUser
        {
            get { return AuthorizationService.IsSessionUser; }
        }

        /// <summary>
        /// Starts a session.
        /// </summary>
        private void SessionStart()
        {
            // The operator must scan in and hold SessionsStart before a session begins; the
            // callback runs with false when the scan fails or the permission is missing.
            AuthorizationService.RaiseOperatorScanRequest(
                new OperatorRequirements
                {
                    PermissionsRequired = new[] { PermissionEnum.SessionsStart },
                    Callback = result =>
                    {
                        if (result)
                        {
                            SessionStartTimer();
                        }
                        else
                        {
                            RaiseNotificationRequest(
                                "Access Denied",
                                "You do not have sufficient permissions to access this function");
                        }
                    }
                });
        }

        /// <summary>
        /// Starts the session timer.
        /// </summary>
        private void SessionStartTimer()
        {
            // Any running timer is stopped before a new one is made, so a restart or refresh never
            // leaves an older timer that could end the session early.
            if(_sessionUserTimer != null)
            {
                _sessionUserTimer.Stop();
            }

            // The session period is held in minutes and the timer takes milliseconds; for example
            // a period of 15 gives 15 * 60 * 1000 = 900000. A period of zero gives a zero
            // interval, and the int product overflows for periods above about 35791 minutes.
            _sessionUserTimer = TimerService.Create(_sessionPeriod * 60 * 1000, SessionTimedOut);
            _sessionUserTimer.Start();

            // The session flag is set only after the timer has started, and the property change
            // tells the view to update any bindings to IsSessionUser.
            AuthorizationService.IsSessionUser = true;
            RaisePropertyChanged(() => IsSessionUser);
        }

        /// <summary>
        /// Refreshes the session timer.
        /// </summary>
        private void SessionRefreshTimer()
        {
            // A refresh only restarts the timer while a session is active, so a start or continue
            // event never opens a session that was not granted through the operator scan.
            if(!AuthorizationService.IsSessionUser) return;

            SessionStartTimer();
        }

        /// <summary>
        /// Ends the session.
        /// </summary>
        private void SessionEnd()
        {
            // The timer is stopped but not cleared, so a later start or pause calls Stop on a
            // timer that has already stopped.
            if(_sessionUserTimer != null)
            {
                _sessionUserTimer.Stop();
            }

            // Ending clears the session flag and finishes the operator process. This runs even
            // when no session was active, for example when the view is deactivated.
            AuthorizationService.IsSessionUser = false;
            AuthorizationService.OnOperatorProcessComplete();
            RaisePropertyChanged(() => IsSessionUser);
        }

        /// <summary>
        /// Handles that the session has timed out.
        /// </summary>
        private void SessionTimedOut()
        {
            SessionEnd();
        }

        /// <summary>
        /// Handles that the session has been paused.
        /// </summary>
        private void SessionPaused()
        {
            // A pause only stops the timer and leaves IsSessionUser set; the session is still
            // active until a continue event restarts the full period or an end event closes it.
            if(_sessionUserTimer != null)
            {
                _sessionUserTimer.Stop();
            }
        }

        /// <summary>
        /// Handles the session event.
        /// </summary>
        /// <param name="eventType">
        /// The type of session event that was raised.
        /// </param>
        private void OnSessionEvent(SessionUserControlEnum eventType)
        {
            // Start and continue both restart the full period only when a session is already
            // active. A timed-out value or any unknown event ends the session.
            switch(eventType)
            {
                case SessionUserControlEnum.StartSession:
                    SessionRefreshTimer();
                    break;

                case SessionUserControlEnum.PauseSession:
                    SessionPaused();
                    break;

                case SessionUserControlEnum.ContinueSession:
                    SessionRefreshTimer();
                    break;

                case SessionUserControlEnum.EndSession:
                    SessionEnd();
                    break;

                case SessionUserControlEnum.TimedOutSession:
                default:
                    SessionEnd();
                    break;
            }
        }

        /// <summary>
        /// Raises request to open up order picking screens.
        /// </summary>
        private void Add()
        {
            NavigateToViewWithOperatorScan("PopupRegion", "LoanKitOrderAddView", new[]
            {
                PermissionEnum.LoanKitOrderCreate
            });

        }

        /// <summary>
        /// Performs the search if the add loan kit order is complete.
        /// </summary>
        /// <param name="addedLoanKitOrder">
        /// The added loan kit order.
        /// </param>
        private void OnAddLoanKitOrder(bool addedLoanKitOrder)
        {
            // Results being null means no search has run yet, so a new order does not trigger the
            // first search on its own.
            if(addedLoanKitOrder && Results != null)
            {
                Search();
            }
        }

        /// <summary>
        /// Opens the selected loan kit order in the edit screen.
        /// </summary>
        private void Edit()
        {
            if (!CanEdit()) return;

            var editParameters = new UriQuery();
            editParameters.Add("id", SelectedResults.First().Id.ToString());

            NavigateToViewWithOperatorScan("PopupRegion", "LoanKitOrderEditView", new[]
            {
                PermissionEnum.LoanKitOrderView
            }, editParameters);
        }

        /// <summary>
        /// Method to check if the current result set can be edited.
        /// </summary>
        /// <returns>
        /// The edit is allowed.
        /// </returns>
        private bool CanEdit()
        {
            // Edit needs exactly one selected row; no selection or several rows disables it.
            return SelectedResults != null && SelectedResults.Count() == 1;
        }

        /// <summary>
        /// Gets or sets the current quick find filter 
        /// </summary>
        public string QuickFindFilter
        {
            get
            {
                return _quickFindFilter;
            }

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
        /// Handles quick find command
        /// </summary>
        private void QuickFilter()
        {
            // Set the current quick find value
            Filter.QuickFind = _quickFindFilter;

            //Set Page Number to 1 as a new search may not return enough results for current page number
            Filter.PageNumber = 1;
            // PageNumber is read through the base view model, so a property change is raised for
            // it after the filter page is reset.
            RaisePropertyChanged(() => PageNumber);

            Search();
        }

        /// <summary>
        /// Clears loan kit quick filter
        /// </summary>
        private void ClearQuickFilter()
        {
            // Both the bound text and the filter value are cleared, so the next search does not
            // reuse the old quick find. No search runs here.
            QuickFindFilter = String.Empty;
            Filter.QuickFind = String.Empty;
        }

        /// <summary>
        /// Filter the loan kit
        /// </summary>
        private void FilterLoanKit()
        {
            // The quick find is cleared before the full filter opens so it does not also restrict
            // the search made when the filter is applied.
            ClearQuickFilter();
            NavigateToView("PopupRegion", "LoanKitModuleFilterView", null, Filter);
        }

        /// <summary>
        /// Manage the printing of the Pack History Report
        /// </summary>
        private void ReportPackHistory()
        {
            NavigateToViewWithOperatorScan("PopupRegion", "PackHistoryReportView", new[]
            {
                PermissionEnum.LoanKitPackHistoryReport
            });
        }

        /// <summary>
        /// Manage the printing of the Track Duration Report
        /// </summary>
        private void ReportPackDuration()
        {
            NavigateToViewWithOperatorScan("PopupRegion", "PackDurationReportView", new[]
            {
                PermissionEnum.LoanKitPackDurationReport
            });
        }

        /// <summary>
        /// View the loan kit history
        /// </summary>
        private void ViewHistory()
        {
            // This guard repeats the command's CanExecute check, so a direct call with no
            // selection or several rows does nothing instead of failing on First().
            if (!CanViewHistory()) return;

            var historyParameters = new UriQuery();
            // The history view receives the id, code and description of the single selected order
            // as query parameters.
            historyParameters.Add("id", SelectedResults.First().Id.ToString());
            historyParameters.Add("UniqueCode", SelectedResults.First().UniqueCode);
            historyParameters.Add("Description", SelectedResults.First().Description);
            
            NavigateToViewWithOperatorScan("PopupRegion", "LoanKitOrderHistoryView", new[]
            {
                PermissionEnum.LoanKitOrderHistory
            },historyParameters);
        }

        /// <summary>
        /// Go to the Archive View
        /// </summary>
        private void ViewArchive()
        {
            var archiveParameters = new UriQuery();
            // FromFunction names the calling module so the shared archive view can use the loan
            // kit permissions and context.
            archiveParameters.Add("FromFunction", "LoanKit");
            NavigateToViewWithOperatorScan("PopupRegion", "ArchivedPackManagementView", new[]
            {
                PermissionEnum.LoanKitRetrieveArchive
            },archiveParameters);
        }
        
        /// <summary>
        /// Go to Consutlant Management
        /// </summary>
        private void ManageConsultant()
        {
            var viewParameters = new UriQuery();
            viewParameters.Add("FromFunction", "LoanKit");

            NavigateToViewWithOperatorScan("PopupRegion", "ConsultantManagementView", new[]
            {
                PermissionEnum.LoanKitConsultantMngmt
            },viewParameters);
        }

        /// <summary>
        /// Go to Procedure Management
        /// </summary>
        private void ManageProcedure()
        {
            var viewParameters = new UriQuery();
            viewParameters.Add("FromFunction", "LoanKit");

            NavigateToViewWithOperatorScan("PopupRegion", "ProcedureManagementView", new[]
            {
                PermissionEnum.LoanKitProcedureMngmt
            },viewParameters);
        }

        /// <summary>
        /// Method to check if the loan kit can be view history.
        /// </summary>
        /// <returns>
        /// The view history is allowed.
        /// </returns>
        private bool CanViewHistory()
        {
            return SelectedResults != null && SelectedResults.Count() == 1;
        }

        /// <summary>
        /// Name given in the view title.
        /// </summary>
        public override string Title
        {
            get { return "Loan Kit Module"; }
        }

        /// <summary>
        /// Flag showing if this module should launch the engine on activation.
        /// </summary>
        public override bool PerformInitialSearch
        {
            // The first search does not run when the view activates; OnNavigatedToView starts it
            // once the workstation's transfer point has been set on the filter.
            get { return false; }
        }

        /// <summary>
        /// Called when the user presses filter.
        /// </summary>
        /// <param name="filter">
        /// The loan kit filter.
        /// </param>
        public override void OnFilterChanged(LoanKitFilterDTO filter)
        {
            base.OnFilterChanged(filter);
            // Every filter change runs a new search at once.
            Search();
        }

        /// <summary>
        /// Dispatches a loan kit request to the server.
        /// </summary>
        /// <param name="callback">
        /// The method that requires the response.
        /// </param>
        protected override void DispatchSearchRequest(Action<SearchEntityResponse<LoanKitHeaderDTO>> callback)
        {
            DataService.DispatchRequest<SearchLoanKitRequest, SearchLoanKitResponse>(
                new SearchLoanKitRequest
                {
                    EntityFilter = Filter
                },
                response => callback(response));
        }

        /// <summary>
        /// Handles the initial navigation event.
        /// </summary>
        /// <param name="navigationContext">
        /// The navigation context.
        /// </param>
        /// <param name="callback">
        /// The call back action.
        /// </param>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
            AuthorizationService.OnModuleLoaded(ModuleEnum.LoanKit);
            // set the transfer point Id
            DataService.DispatchRequest<GetTransferWorkstationRequest, TransferWorkstationResponse>(
                new GetTransferWorkstationRequest(),
                response =>
                {
                    // The transfer point is applied only when the server returns a workstation
                    // with a non-empty id. The search still runs when there is none, without
                    // restricting the results by transfer point.
                    if (response.Entity != null && response.Entity.TransferPointId != Guid.Empty)
                    {
                        Filter.TransferPointId = response.Entity.TransferPointId;
                    }
                    Search();
                });

            // The session timeout is read when navigation happens, so a later change to the
            // setting applies only when the view is navigated to again.
            _sessionPeriod = SettingService.GetSystemSetting<Int32>(SystemSettingEnum.SessionUserTimeout);
            // This subscription is made here and again when the view activates; each place removes
            // any earlier one first, so deactivation removes the only one. Prism's event aggregator
            // can hold the same handler more than once.
            EventAggregator.GetEvent<SessionUserControlEvent>().Unsubscribe(OnSessionEvent);
            EventAggregator.GetEvent<SessionUserControlEvent>().Subscribe(OnSessionEvent);

        }

        /// <summary>
        /// Performed once the view is activated.
        /// </summary>
        protected override void OnViewActivated()
        {
            EventAggregator.GetEvent<LoanKitOrderAddedEvent>().Subscribe(OnAddLoanKitOrder);
            EventAggregator.GetEvent<SessionUserControlEvent>().Unsubscribe(OnSessionEvent);
            EventAggregator.GetEvent<SessionUserControlEvent>().Subscribe(OnSessionEvent);
            base.OnViewActivated();
        }

        /// <summary>
        /// Performed once the view is deactivated.
        /// </summary>
        protected override void OnViewDeactivated()
        {
            // Leaving the view always ends any active session, so a timer cannot outlive the
            // screen that shows the session state.
            SessionEnd();
            EventAggregator.GetEvent<SessionUserControlEvent>().Unsubscribe(OnSessionEvent);
            EventAggregator.GetEvent<LoanKitOrderAddedEvent>().Unsubscribe(OnAddLoanKitOrder);
            base.OnViewDeactivated();
        }

        /// <summary>
        /// Called when the selected result changes.
        /// </summary>
        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();

            // Edit and view history both depend on the selection, so their enabled state must be
            // recalculated here.
            _editCommand.RaiseCanExecuteChanged();
            _viewHistoryCommand.RaiseCanExecuteChanged();
        }
    }
}
