/*
 * Backs a screen that searches mobile workstation devices and acts on the selected result. The
 * search runs through the inherited DataService using the current Filter. Edit, authenticate,
 * end-session, activate and deactivate are enabled from the selected row's flags plus an
 * AuthorizationService permission check. Each action dispatches a request whose reply goes either
 * to the inherited OnDispatchedDeactivateRequest handler or to a fresh Search. Whenever the
 * selection changes, the commands are told to re-query their CanExecute predicates.
 */
#region Using Directives

using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects.Core;

#endregion

namespace SyvaVan.Client.Modules.WorkstationManagement.ViewModels
{
    /// <summary>
    /// The view model is exported under its interface for MEF, and KeepAlive = false makes Prism
    /// drop the instance from its region once the view is deactivated, so every visit starts from a
    /// new instance.
    /// </summary>
    [Export(typeof(IMobileDeviceManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class MobileDeviceManagementViewModel : SearchResultsViewModel<WorkstationDeviceFilterDTO, WorkstationDeviceHeaderDTO>, IMobileDeviceManagementViewModel
    {
        private DelegateCommand _authenticateCommand;
        private DelegateCommand _editCommand;
        private DelegateCommand _filterCommand;
        private DelegateCommand _endSessionCommand;
        /// <summary>
        /// The authenticate command raises this request, and views reach it through
        /// AuthenticateRequest to show the device defaults dialog.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _authenticateRequest;

        [Import]
        public ILookupsDataService LookupsDataService { get; set; }

        #region Constructors

        [ImportingConstructor]
        public MobileDeviceManagementViewModel()
        {
            // Edit, authenticate and end-session are built with predicates that read
            // SelectedResult. Filter has no predicate, so it is always enabled.
            _editCommand = new DelegateCommand(EditItem, CanEditItem);
            _filterCommand = new DelegateCommand(FilterItem);
            _authenticateCommand = new DelegateCommand(AuthenticateItem, CanAuthenticateItem);
            _endSessionCommand = new DelegateCommand(EndSession, CanEndSession);
            _authenticateRequest = new InteractionRequest<Confirmation>();
        }

        #endregion // Constructors

        #region ICommand Properties

        public ICommand FilterCommand { get { return _filterCommand; } }
        public ICommand EditCommand { get { return _editCommand; } }
        public ICommand AuthenticateCommand { get { return _authenticateCommand; } }
        public ICommand EndSessionCommand { get { return _endSessionCommand; } }

        #endregion // ICommand Properties

        #region ICommand Members

        private void FilterItem()
        {
            // Show the filter view.
            NavigateToView("PopupRegion", "MobileDeviceFilterView", null, Filter);
        }

        private void EditItem()
        {
            // The command can be executed without its CanExecute check being consulted. Repeating
            // the check here stops a null or ineligible selection from reaching the
            // SelectedResult.Id access below.
            if (!CanEditItem())
            {
                throw new System.InvalidOperationException();
            }

            // The selected row's Id is passed as the "id" navigation parameter, so the edit view
            // knows which device to load.
            UriQuery query = new UriQuery();
            query.Add("id", SelectedResult.Id.ToString());

            NavigateToView("PopupRegion", "MobileDeviceEditView", query, null);
        }

        /// <summary>
        /// Edit and authenticate are mutually exclusive on IsAuthenticationPending. An active
        /// device with authentication pending can only be authenticated, and one without it can
        /// only be edited.
        /// </summary>
        private bool CanEditItem()
        {
            return SelectedResult != null
                && SelectedResult.IsWorkstationActive
                && !SelectedResult.IsAuthenticationPending
                && AuthorizationService.HasPermission(PermissionEnum.UpdateWorkstation);
        }

        private bool CanAuthenticateItem()
        {
            return SelectedResult != null
                && SelectedResult.IsWorkstationActive
                && SelectedResult.IsAuthenticationPending
                && AuthorizationService.HasPermission(PermissionEnum.AuthenticateWorkstation);
        }

        private void AuthenticateItem()
        {
            // The dialog content is a DeviceDefaultsViewModel seeded with the selected Id and
            // PhoneNumber. The cast means the selected header object must actually be a
            // WorkstationDeviceDTO at runtime, or it throws InvalidCastException.
            _authenticateRequest.Raise(new Confirmation { Title = "Select Device Default Values", Content = new DeviceDefaultsViewModel(new WorkstationDeviceDefaultsDTO { Id = SelectedResult.Id, PhoneNumber = ((WorkstationDeviceDTO)SelectedResult).PhoneNumber }, LookupsDataService) }, confirmation =>
            {
                if (confirmation.Confirmed)
                {
                    // Content is the same DeviceDefaultsViewModel handed to Raise, so its Model
                    // carries whatever defaults the user picked in the dialog.
                    var viewModel = confirmation.Content as DeviceDefaultsViewModel;

                    // The reply is routed to the same inherited handler that the activate and
                    // deactivate replies use.
                    DataService.DispatchRequest<AuthenticateWorkstationDeviceRequest, EmptyResponse>(new AuthenticateWorkstationDeviceRequest { Entity = viewModel.Model }, (response) =>
                    {
                        OnDispatchedDeactivateRequest(response);
                    });
                }
            });
        }

        public IInteractionRequest AuthenticateRequest { get { return _authenticateRequest; } }

        private bool CanEndSession()
        {
            return SelectedResult != null
                && SelectedResult.IsWorkstationActive
                && SelectedResult.HasActiveSession
                && AuthorizationService.HasPermission(PermissionEnum.UpdateWorkstation);
        }

        private void EndSession()
        {
            // SelectedResult is read only inside the callback, after the user confirms, so the
            // request targets whatever row is selected at that moment.
            RaiseConfirmInteractionRequest("End Session", @"This will end the current device setting and force the operator to log back into the device" + System.Environment.NewLine + System.Environment.NewLine + "Are you sure you want to end the session?", (bool confirm) =>
                    {
                        if (confirm)
                        {
                            // Sessions are ended by WorkstationId, not by the device row's Id.
                            var request = new EndWorkstationDeviceSessionRequest { WorkstationId = SelectedResult.WorkstationId };
                            // The search is re-run afterwards so that HasActiveSession, and with
                            // it this command's enablement, reflects the ended session.
                            DataService.DispatchRequest<EndWorkstationDeviceSessionRequest, EmptyResponse>(request, (response) => { Search(); });
                        }
                    });
        }

        #endregion // ICommand Members

        #region ViewModelWithSearchAndResults<> Members

        /// <summary>
        /// Activate requires an inactive workstation and deactivate requires an active one, so at
        /// most one of the two is enabled for any selection.
        /// </summary>
        protected override bool CanActivate()
        {
            return SelectedResult != null
                && !SelectedResult.IsWorkstationActive
                && AuthorizationService.HasPermission(PermissionEnum.AddNewWorkstation);
        }

        protected override void DispatchActivateRequest(System.Action<EmptyResponse> callback)
        {
            // Activating is done by sending a recover request keyed by WorkstationId.
            DataService.DispatchRequest<RecoverWorkstationRequest, EmptyResponse>(new RecoverWorkstationRequest { EntityId = SelectedResult.WorkstationId }, (response) =>
            {
                OnDispatchedDeactivateRequest(response);
            });
        }

        protected override bool CanDeactivate()
        {
            return SelectedResult != null
                && SelectedResult.IsWorkstationActive
                && AuthorizationService.HasPermission(PermissionEnum.DeleteWorkstation);
        }

        protected override void DispatchDeactivateRequest()
        {
            // Deactivating sends a remove request for the selected workstation, and its reply goes
            // to the inherited handler.
            DataService.DispatchRequest<RemoveWorkstationRequest, EmptyResponse>(new RemoveWorkstationRequest { EntityId = SelectedResult.WorkstationId }, (response) =>
            {
                OnDispatchedDeactivateRequest(response);
            });
        }

        protected override void DispatchSearchRequest(System.Action<SearchEntityResponse<WorkstationDeviceHeaderDTO>> callback)
        {
            // The filter the user set through the filter popup goes out as EntityFilter.
            // WorkstationDeviceSearchResponse is handed to a callback typed for
            // SearchEntityResponse<WorkstationDeviceHeaderDTO>, so it must derive from that type.
            DataService.DispatchRequest<SearchWorkstationDeviceRequest, WorkstationDeviceSearchResponse>(
                new SearchWorkstationDeviceRequest { EntityFilter = Filter }, (response) =>
                {
                    callback(response);
                });

        }

        #endregion // ViewModelWithSearchAndResults<> Members

        #region ViewModel

        public override string Title { get { return "Mobile Device Management"; } }

        #endregion

        #region ISearchResultsViewModel Members

        protected override void OnSelectedResultChanged()
        {
            // The base handling runs first, and then each command re-evaluates its predicate
            // against the new selection so bound buttons enable or disable.
            base.OnSelectedResultChanged();
            _editCommand.RaiseCanExecuteChanged();
            _filterCommand.RaiseCanExecuteChanged();
            _authenticateCommand.RaiseCanExecuteChanged();
            _endSessionCommand.RaiseCanExecuteChanged();
        }
        #endregion //ISearchResultsViewModel Members
    }
}
