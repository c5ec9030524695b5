/*
 * Drives a searchable list of consultant preferences and the popups that view, add, duplicate,
 * multi-edit, import and resync them. Each navigation reads a "FromFunction" value that sets the
 * mode for the visit. The mode decides whether OK/Cancel are shown, what OK and double click
 * publish, and whether ids from the navigation are included in or excluded from the default search
 * filter. Commands are enabled by permission checks plus the current selection, and they are
 * re-evaluated whenever the selection changes. Event subscriptions are made when the view
 * activates and removed when it deactivates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Bookings;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Bookings;
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Client.Modules.BookingsManagement.ViewModels
{
    /// <summary>
    /// Exported to MEF under its interface; with KeepAlive false, Prism drops the view from its
    /// region once it is deactivated, so each visit starts from a fresh instance.
    /// </summary>
    [Export(typeof(IConsultantPreferencesManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class ConsultantPreferencesManagementViewModel
        : SearchResultsViewModel<ConsultantPreferenceFilterDTO, ConsultantPreferenceHeaderDTO>, IConsultantPreferencesManagementViewModel
    {
        #region Private
        /// <summary>
        /// Modes parsed by name from the "FromFunction" navigation parameter; NotSet is the first
        /// member, so it is the default when parsing fails.
        /// </summary>
        private enum FromFunctionEnum
        {
            NotSet,
            BookingDetails,
            BookingDetailsChangePreference,
            BookingModuleViewBooking
        }

        private FromFunctionEnum _fromFunction;
        /// <summary>
        /// Both lists are rebuilt on every navigation and copied into the default filter, so ids
        /// from one visit never leak into the next.
        /// </summary>
        private IList<Guid> _excludeIds;
        private IList<Guid> _includeIds;
        private readonly DelegateCommand _addCommand;
        private readonly DelegateCommand _filterCommand;
        private readonly DelegateCommand _viewPreferenceCommand;
        private readonly DelegateCommand _okCommand;
        private readonly DelegateCommand _cancelCommand;
        private readonly DelegateCommand _doubleClickCommand;
        private readonly DelegateCommand _importDataFileCommand;
        private readonly DelegateCommand _resyncBookingEngineCommand;
        private readonly DelegateCommand _duplicateCommand;
        private readonly DelegateCommand _multiEditCommand;
        #endregion

        #region Constructor
        [ImportingConstructor]
        public ConsultantPreferencesManagementViewModel()
        {
            _addCommand = new DelegateCommand(Add, CanAdd);
            _filterCommand = new DelegateCommand(FilterItem);
            _viewPreferenceCommand = new DelegateCommand(ViewPreference, CanViewPreference);
            _okCommand = new DelegateCommand(OkPressed, CanPressOk);
            _cancelCommand = new DelegateCommand(Cancel);
            _doubleClickCommand = new DelegateCommand(DoubleClick);
            _importDataFileCommand = new DelegateCommand(ImportDataFile, CanImportDataFile);
            _resyncBookingEngineCommand = new DelegateCommand(ResyncBookingEngine, CanResyncBookingEngine);
            _duplicateCommand = new DelegateCommand(Duplicate, CanDuplicate);
            _multiEditCommand = new DelegateCommand(MultiEdit, CanMultiEdit);
        }
        #endregion

        #region Public Properties
        #region module licencing
        /// <summary>
        /// Exposed for binding only; it reads the licence flag afresh on each get.
        /// </summary>
        public bool IsLoanKitModuleEnabled { get { return this.AuthorizationService.IsLoanKitModuleLicenced; } }
        #endregion
        #region function
        public bool IsFromBookingDetails { get { return _fromFunction == FromFunctionEnum.BookingDetails; } }
        public bool IsFromBookingDetailsChangePreference { get { return _fromFunction == FromFunctionEnum.BookingDetailsChangePreference; } }
        /// <summary>
        /// OK/Cancel only make sense when this list was opened to pick preferences for a booking;
        /// in the other modes they stay hidden.
        /// </summary>
        public bool IsOkCancelVisible { get { return IsFromBookingDetails || IsFromBookingDetailsChangePreference; } }
        #endregion
        #endregion

        #region Public Methods
        #region Filter
        public System.Windows.Input.ICommand FilterCommand { get { return _filterCommand; } }
        private void FilterItem()
        {
            // The filter popup receives the current Filter object itself as its parameter, not a
            // query string.
            this.NavigateToView("PopupRegion", "ConsultantPreferencesFilterView", null, this.Filter);
        }
        #endregion

        #region View Booking Pack
        public System.Windows.Input.ICommand ViewPreferenceCommand { get { return _viewPreferenceCommand; } }

        private void ViewPreference()
        {
            // Guards against a direct call while the command is disabled, since the command's
            // CanExecute is only advisory.
            if (!CanViewPreference()) throw new InvalidOperationException();

            var uriQuery = new Microsoft.Practices.Prism.UriQuery();
            uriQuery.Add("id", SelectedResult.Id.ToString());

            this.NavigateToView("PopupRegion", "ConsultantPreferencesManagePacksView", uriQuery, null);
        }

        private bool CanViewPreference()
        {
            // A null SelectedResults counts as a single selection; with two or more rows selected,
            // the view is blocked because only one id can be passed.
            return
                this.AuthorizationService.HasPermission(PermissionEnum.CSSD_ConsultantPreferencesView)
                && SelectedResult != null
                && (SelectedResults == null || SelectedResults.Count() == 1);
        }
        #endregion

        #region Add Booking Pack
        public System.Windows.Input.ICommand AddCommand { get { return _addCommand; } }

        private bool CanAdd()
        {
            return this.AuthorizationService.HasPermission(PermissionEnum.CSSD_ConsultantPreferencesManage);
        }

        private void Add()
        {
            if (!CanAdd()) throw new InvalidOperationException();

            this.NavigateToView("PopupRegion", "ConsultantPreferencesAddView", null, null);
        }

        /// <summary>
        /// Raised after the add popup saves; a new preference opens straight into its pack
        /// management popup. A null payload is ignored.
        /// </summary>
        private void OnPreferenceCreated(ConsultantPreferenceFullDTO dto)
        {
            if (dto != null)
            {
                var uriQuery = new Microsoft.Practices.Prism.UriQuery();
                uriQuery.Add("id", dto.Id.ToString());
                this.NavigateToView("PopupRegion", "ConsultantPreferencesManagePacksView", uriQuery, null);
            }
        }
        #endregion
        #region OK button
        public System.Windows.Input.ICommand OKCommand { get { return _okCommand; } }
        /// <summary> Executes the OK command
        /// Exposed so that the View's code behind has access, for the Double Click
        /// </summary>
        public void OkPressed()
        {
            if (!CanPressOk()) throw new InvalidOperationException();
            // The two mode checks are exclusive, because _fromFunction holds one value. In NotSet
            // and BookingModuleViewBooking mode, OK only navigates back.
            if (IsFromBookingDetails)
            {
                //Publish changed event with selected preferences ids IEnumerable<Guid>)
                var selectedPreferenceIds = SelectedResults.Select(cp => cp.Id);
                // All selected ids are published, so choosing three rows sends three Guids to the
                // booking details subscriber.
                this.EventAggregator.GetEvent<CompositePresentationEvent<IEnumerable<Guid>>>().Publish(selectedPreferenceIds);
            }
            if (IsFromBookingDetailsChangePreference)
            {
                //Publish change preference event ConsultantPreferenceHeaderDTO
                this.EventAggregator.GetEvent<CompositePresentationEvent<ConsultantPreferenceHeaderDTO>>().Publish(SelectedResult);
            }
            // Runs after publishing, so subscribers receive the choice before this view is left.
            this.GoBack();
        }
        public bool CanPressOk()
        {
            // Needs at least one selected row; an empty or null selection keeps OK disabled in
            // every mode.
            return (SelectedResults != null && SelectedResults.Count() > 0);
        }
        #endregion
        #region Cancel Button
        public System.Windows.Input.ICommand CancelCommand { get { return _cancelCommand; } }
        /// <summary>Executes the Cancel Command
        /// Exposed so that the View's code behind has access, for the Escape key
        /// </summary>
        public void Cancel()
        {
            // A null list is published in every mode; this tells an IEnumerable<Guid> subscriber
            // that nothing was chosen.
            this.EventAggregator.GetEvent<CompositePresentationEvent<IEnumerable<Guid>>>().Publish(null);
            this.GoBack();
        }
        #endregion
        #region Double Click
        public System.Windows.Input.ICommand DoubleClickCommand { get { return _doubleClickCommand; } }
        /// <summary>
        /// Double click only for use in BookingDetailsChangePreference
        /// </summary>
        public void DoubleClick()
        {
            // In every other mode a double click does nothing, so it cannot close the list by
            // accident.
            if (IsFromBookingDetailsChangePreference)
            {
                this.EventAggregator.GetEvent<CompositePresentationEvent<ConsultantPreferenceHeaderDTO>>().Publish(SelectedResult);
                this.GoBack();
            }
        }
        #endregion
        #region Import
        public System.Windows.Input.ICommand ImportDataFileCommand { get { return _importDataFileCommand; } }

        private bool CanImportDataFile()
        {
            return this.AuthorizationService.HasPermission(PermissionEnum.CSSD_ConsultantPreferencesManage);
        }

        private void ImportDataFile()
        {
            if (!CanImportDataFile()) throw new InvalidOperationException();

            // Subscribes before the import popup opens, so the popup's completion event refreshes
            // this list.
            this.EventAggregator.GetEvent<CompositePresentationEvent<ImportConsultantPreferenceDTO>>().Subscribe(OnDataImported);
            this.NavigateToView("PopupRegion", "ImportConsultantPreferencesView", null, null);
        }

        private void OnDataImported(ImportConsultantPreferenceDTO data)
        {
            // A null payload means the import produced nothing, and then the search is not rerun.
            if (data != null)
            {
                Search();
            }
        }
        #endregion
        #region Duplicate
        public System.Windows.Input.ICommand DuplicateCommand { get { return _duplicateCommand; } }

        private bool CanDuplicate()
        {
            // Duplicating needs exactly one chosen row, with a null SelectedResults again treated
            // as one; the permission is only checked once that holds.
            if (SelectedResult != null &&
                (SelectedResults == null || SelectedResults.Count() == 1))
            {
                return this.AuthorizationService.HasPermission(PermissionEnum.CSSD_ConsultantPreferencesDuplicate);
            }
            return false;
        }

        private void Duplicate()
        {
            if (!CanDuplicate())
                throw new InvalidOperationException();

            var uriQuery = new Microsoft.Practices.Prism.UriQuery();
            uriQuery.Add("id", SelectedResult.Id.ToString());
            // Tells the duplicate popup where it was opened from.
            uriQuery.Add("FromFunction", "CPManagement");

            this.NavigateToView("PopupRegion", "ConsultantPreferencesDuplicateView", uriQuery, null);
        }
        #endregion
        #region Multi Edit
        public System.Windows.Input.ICommand MultiEditCommand { get { return _multiEditCommand; } }

        private bool CanMultiEdit()
        {
            if (SelectedResults != null)
            {
                // At least one selected row must be active; inactive rows may still be part of the
                // selection. An empty selection returns false.
                if (SelectedResults.Any(x => x.IsActive))
                {
                    return this.AuthorizationService.HasPermission(PermissionEnum.CSSD_ConsultantPreferencesMultiEdit);
                }
            }
            return false;
        }

        private void MultiEdit()
        {
            if (!CanMultiEdit())
                throw new InvalidOperationException();

            var uriQuery = new Microsoft.Practices.Prism.UriQuery();
            var procedureIds = new List<Guid>();

            // One "id" entry is added per selected row, while procedure ids are collected so that
            // each distinct one is sent only once.
            foreach (var item in SelectedResults)
            {
                uriQuery.Add("id", item.Id.ToString());
                procedureIds.Add(item.ProcedureId);
            }

            // For example, three rows on procedures P1, P1 and P2 give three "id" entries and two
            // "AdditionalId" entries.
            foreach (var procedureId in procedureIds.Distinct())
            {
                uriQuery.Add("AdditionalId", procedureId.ToString());
            }
            this.NavigateToView("PopupRegion", "ConsultantPreferencesMultiEditView", uriQuery, null);
        }
        #endregion
        #region Resync Booking Engine
        public System.Windows.Input.ICommand ResyncBookingEngineCommand { get { return _resyncBookingEngineCommand; } }
        /// <summary>
        /// The same permission both shows the button and is part of CanResyncBookingEngine, so a
        /// hidden button is never enabled.
        /// </summary>
        public bool IsResyncBookingEngineVisible { get { return this.AuthorizationService.HasPermission(PermissionEnum.CSSD_ResyncBookingEngine); } }

        private bool CanResyncBookingEngine()
        {
            return SelectedResult != null
                && SelectedResult.IsActive
                && IsResyncBookingEngineVisible;
        }

        private void ResyncBookingEngine()
        {
            if (!CanResyncBookingEngine()) throw new InvalidOperationException();

            var confirmMessage = "Do you want to resync the selected consultant preference, or all based on the current filter?";
            // The first answer picks the scope: "All" yields true and leads to a second
            // confirmation, while "One" yields false and resyncs the selected row at once.
            this.RaiseConfirmInteractionRequest("Confirm Resync", confirmMessage, "All", "One", (confirm) =>
            {
                if (confirm)
                {
                    confirmMessage = "Please confirm you want to resync ALL records based on the current filter.";
                    this.RaiseConfirmInteractionRequest("Resync All Consultant Preferences Selected", confirmMessage, "Resync", "Cancel",
                    (confirm2) =>
                    {
                        if (confirm2)
                        {
                            // The whole current Filter is sent rather than ids, so the server
                            // decides which records match.
                            var request = new ResyncBookingConsultantPreferenceRequest() { filter = this.Filter };
                            this.DataService.DispatchRequest<ResyncBookingConsultantPreferenceRequest, EmptyResponse>(request, response =>
                            {
                                this.RaiseNotificationRequest("Resync All Consultant Preferences", "The consultant preferences have been sent to the bookings engine");
                            });
                        }
                    }
                    );
                }
                else
                {
                    // SelectedResult is read when the answer arrives, not when the command was
                    // invoked.
                    var request = new ResyncBookingConsultantPreferenceRequest() { ConsultantPreferenceId = SelectedResult.Id };
                    this.DataService.DispatchRequest<ResyncBookingConsultantPreferenceRequest, EmptyResponse>(request, response =>
                    {
                        this.RaiseNotificationRequest("Resync Consultant Preference", "The consultant preference has been sent to the bookings engine");
                    });
                }
            }
            );
        }
        #endregion
        #endregion

        #region ViewModel method overrides
        public override void OnNavigatedToView(Microsoft.Practices.Prism.Regions.NavigationContext navigationContext, Action callback)
        {
            _fromFunction = FromFunctionEnum.NotSet;
            // TryParse matches the value against member names; a missing or unknown value leaves
            // _fromFunction at its default, NotSet.
            Enum.TryParse(GetValueFromContext("FromFunction"), out _fromFunction);
            // Raised by hand because the mode field changes without its own notification.
            RaisePropertyChanged(() => IsOkCancelVisible);

            _includeIds = new List<Guid>();
            _excludeIds = new List<Guid>();
            // Ids from the navigation have a meaning that depends on mode: when changing a
            // preference, those ids are hidden from the results; when viewing a booking, only
            // those ids are shown.
            if (_fromFunction == FromFunctionEnum.BookingDetailsChangePreference) _excludeIds = GetMultipleIdsFromContext(navigationContext);
            else if (_fromFunction == FromFunctionEnum.BookingModuleViewBooking) _includeIds = GetMultipleIdsFromContext(navigationContext);

            // Runs after the id lists are set, because CreateDefaultFilter reads them.
            base.OnNavigatedToView(navigationContext, callback);

            // Add and import depend only on permissions, so they are refreshed once per navigation
            // instead of on selection change.
            this._addCommand.RaiseCanExecuteChanged();
            this._importDataFileCommand.RaiseCanExecuteChanged();
            // Called directly so the selection-dependent commands reflect the state after
            // navigation.
            OnSelectedResultChanged();
        }

        /// <summary>
        /// Returning true makes the list refresh when a popup closes back onto this view, so edits
        /// made there show up.
        /// </summary>
        public override bool RefreshWhenNavigatedBackToView { get { return true; } }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ConsultantPreferenceHeaderDTO>> callback)
        {
            var request = new SearchConsultantPreferenceRequest { EntityFilter = Filter };
            this.DataService.DispatchRequest<SearchConsultantPreferenceRequest, ConsultantPreferenceSearchResponse>(request, callback);
        }
        protected override void CreateDefaultFilter(Action<ConsultantPreferenceFilterDTO> callback)
        {
            // Wraps the base filter: ToList gives the filter its own copies of the include and
            // exclude lists before the caller's callback sees it.
            base.CreateDefaultFilter(filter => { filter.IncludeIds = _includeIds.ToList(); filter.ExcludeIds = _excludeIds.ToList(); callback(filter); });
        }

        public override string Title
        {
            get { return "Consultant Preferences Management"; }
        }

        protected override bool CanDeactivate()
        {
            // Only one active row can be deactivated; a null SelectedResults counts as a single
            // selection.
            if (SelectedResult != null
                && SelectedResult.IsActive
                && (SelectedResults == null || SelectedResults.Count() == 1))
            {
                return this.AuthorizationService.HasPermission(PermissionEnum.CSSD_ConsultantPreferencesDeactivate);
            }
            return false;
        }

        protected override void DispatchDeactivateRequest()
        {
            var request = new RemoveConsultantPreferenceRequest { EntityId = SelectedResult.Id };
            // The response is handed to OnDispatchedDeactivateRequest, which takes over the
            // follow-up after removal.
            this.DataService.DispatchRequest<RemoveConsultantPreferenceRequest, EmptyResponse>(request, response => OnDispatchedDeactivateRequest(response));
        }

        protected override bool CanActivate()
        {
            // The mirror of CanDeactivate: one inactive row, checked against the same deactivate
            // permission.
            if (SelectedResult != null
                && SelectedResult.IsActive == false
                && (SelectedResults == null || SelectedResults.Count() == 1))
            {
                return this.AuthorizationService.HasPermission(PermissionEnum.CSSD_ConsultantPreferencesDeactivate);
            }
            return false;
        }

        protected override void DispatchActivateRequest(Action<EmptyResponse> callback)
        {
            var request = new RecoverConsultantPreferenceRequest { EntityId = SelectedResult.Id };
            // Unlike deactivation, the caller supplies the completion callback here.
            this.DataService.DispatchRequest<RecoverConsultantPreferenceRequest, EmptyResponse>(request, response => callback(response));
        }

        protected override void OnSelectedResultChanged()
        {
            // The base handling runs first, then each command whose CanExecute reads the selection
            // is told to re-query.
            base.OnSelectedResultChanged();
            this._viewPreferenceCommand.RaiseCanExecuteChanged();
            this._okCommand.RaiseCanExecuteChanged();
            this._resyncBookingEngineCommand.RaiseCanExecuteChanged();
            this._duplicateCommand.RaiseCanExecuteChanged();
            this._multiEditCommand.RaiseCanExecuteChanged();
        }

        protected override void OnViewActivated()
        {
            // Subscriptions live only while the view is active and are removed in
            // OnViewDeactivated, so popup events reach this list only while it is shown.
            this.EventAggregator.GetEvent<CompositePresentationEvent<ImportConsultantPreferenceDTO>>().Subscribe(OnDataImported);
            this.EventAggregator.GetEvent<ConsultantPreferenceCreatedEvent>().Subscribe(OnPreferenceCreated);
            base.OnViewActivated();
            // Published after the base activation to report that the module is enabled for the
            // session.
            this.EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.ModuleEnabled);
        }

        protected override void OnViewDeactivated()
        {
            // Unsubscribes the same handlers added on activation, then reports the module as
            // disabled before base deactivation.
            this.EventAggregator.GetEvent<ConsultantPreferenceCreatedEvent>().Unsubscribe(OnPreferenceCreated);
            this.EventAggregator.GetEvent<CompositePresentationEvent<ImportConsultantPreferenceDTO>>().Unsubscribe(OnDataImported);
            this.EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.ModuleDisabled);
            base.OnViewDeactivated();
        }
        #endregion
    }
}
