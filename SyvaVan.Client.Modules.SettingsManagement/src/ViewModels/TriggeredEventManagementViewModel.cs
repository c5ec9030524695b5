/*
 * Shows triggered events as search results and exposes commands, most of which open popup views
 * for filtering, testing a connection and adding, editing or assigning contacts. TestService
 * instead sends a request directly. Each contact command pairs a permission-based CanExecute with
 * an Execute that rechecks it and throws InvalidOperationException when it is not allowed. Search
 * and deactivation are base-class hooks that send requests through DataService, and the list
 * refreshes whenever the user navigates back to this view.
 */
using System;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.Requests.Admin;
using System.Windows.Input;
using SyvaVan.Common.Responses.Admin;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    /// <summary>
    /// With KeepAlive false, Prism removes the view from its region on navigation away;
    /// RefreshWhenNavigatedBackToView below is what reloads the results.
    /// </summary>
    [Export(typeof(ITriggeredEventManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class TriggeredEventManagementViewModel : SearchResultsViewModel<TriggeredEventFilterDTO, TriggeredEventHeaderDTO>, ITriggeredEventManagementViewModel
    {
        /// <summary>
        /// Each command is created once in the constructor and handed out through the ICommand
        /// properties.
        /// </summary>
        DelegateCommand _filterCommand;
        DelegateCommand _addContactCommand;
        DelegateCommand _editContactCommand;
        DelegateCommand _addEventContactCommand;
        DelegateCommand _testConnectonCommand;
        DelegateCommand _testServiceCommand;

        /// <summary>
        /// Takes no arguments; services such as DataService and AuthorizationService come from the
        /// base class.
        /// </summary>
        [ImportingConstructor]
        public TriggeredEventManagementViewModel()
        {
            _filterCommand = new DelegateCommand(FilterItem);
            _addContactCommand = new DelegateCommand(AddContact, CanAddContact);
            _editContactCommand = new DelegateCommand(EditContact, CanEditContact);
            _addEventContactCommand = new DelegateCommand(AddEventContact, CanAddEventContact);
            _testConnectonCommand = new DelegateCommand(TestConnection);
            _testServiceCommand = new DelegateCommand(TestService);
        }

        public override string Title => "Triggered Event Management";

        public ICommand FilterCommand => _filterCommand;

        public ICommand AddContactCommand => _addContactCommand;

        public ICommand EditContactCommand => _editContactCommand;

        public ICommand AddEventContactCommand => _addEventContactCommand;

        public ICommand TestConnectionCommand => _testConnectonCommand;

        public ICommand TestServiceCommand => _testServiceCommand;

        /// <summary>
        /// Evaluated on each read and raises no change notification.
        /// </summary>
        public bool IsTestVisible => AuthorizationService.HasCaldaLiaSysAdminRights;

        public bool IsMultiSite => AuthorizationService.IsMultiSite;

        /// <summary>
        /// Passes the current Filter as the navigation parameter, so the filter popup works on the
        /// same filter object.
        /// </summary>
        void FilterItem() => NavigateToView("PopupRegion", "TriggeredEventFilterView", null, this.Filter);

        bool CanAddContact() =>
            AuthorizationService.HasPermission(PermissionEnum.TriggerContactAdd);

        void AddContact()
        {
            // Guards calls that bypass CanExecute, such as a direct Execute on the command.
            if (!CanAddContact())
                throw new InvalidOperationException();
            NavigateToView("PopupRegion", "TriggeredEventContactAddEditView", null, null);
        }

        /// <summary>
        /// The only contact command that depends on the selection, which is why only it is
        /// refreshed in OnSelectedResultChanged.
        /// </summary>
        bool CanEditContact() =>
            SelectedResult != null && SelectedResult.IsActive &&
            AuthorizationService.HasPermission(PermissionEnum.TriggerContactEdit);

        void EditContact()
        {
            if (!CanEditContact())
                throw new InvalidOperationException();
            // Passes the row's ContactId, not the event Id, so the popup opens the contact record.
            NavigateToView("PopupRegion", "TriggeredEventContactAddEditView",
                     new UriQuery
                     {
                         {"id", SelectedResult.ContactId.ToString()}
                     }, null);
        }

        bool CanAddEventContact() =>
               AuthorizationService.HasPermission(PermissionEnum.TriggerContactAssign);

        void AddEventContact()
        {
            if (!CanAddEventContact())
                throw new InvalidOperationException();
            NavigateToView("PopupRegion", "TriggeredEventContactAssignView", null, null);
        }

        void TestService()
        {
            // No callback is supplied, so nothing here reacts to the response.
            DataService.DispatchRequest<TriggeredEventTestConnectionRequest, TriggeredEventTestConnectionResponse>(new TriggeredEventTestConnectionRequest() { IsTestService = true});
        }

        void TestConnection()
        {
            UriQuery query = new UriQuery();
            // The id is optional: with no selection the popup opens with an empty query.
            if(SelectedResult != null)
                query.Add("id", SelectedResult.Id.ToString());
            NavigateToView("PopupRegion", "TriggeredEventTestConnectionView", query, null);
        }

        public override bool RefreshWhenNavigatedBackToView => true;

        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            // The add and assign commands are not refreshed, because they depend only on
            // permissions, not on the selection.
            _editContactCommand.RaiseCanExecuteChanged();
        }

        protected override void DispatchSearchRequest(Action<Common.Responses.SearchEntityResponse<TriggeredEventHeaderDTO>> callback)
        {
            DataService.DispatchRequest<SearchTriggeredEventRequest,
                    Common.Responses.Admin.TriggeredEventSearchResponse>(
                    new SearchTriggeredEventRequest { EntityFilter = Filter }, callback);
        }

        /// <summary>
        /// Inactive rows cannot be deactivated again, and deactivation needs the
        /// DeleteTriggeredEvent permission.
        /// </summary>
        protected override bool CanDeactivate() =>
            SelectedResult != null && SelectedResult.IsActive &&
            AuthorizationService.HasPermission(PermissionEnum.DeleteTriggeredEvent);

        protected override void DispatchDeactivateRequest()
        {
            // Sends the selected row's event Id; the response is handed to the base's
            // OnDispatchedDeactivateRequest.
            DataService.DispatchRequest<RemoveTriggeredEventRequest, Common.Responses.EmptyResponse>(
                new RemoveTriggeredEventRequest { EntityId = SelectedResult.Id }, response =>
                {
                    OnDispatchedDeactivateRequest(response);
                });
        }
    }
}
