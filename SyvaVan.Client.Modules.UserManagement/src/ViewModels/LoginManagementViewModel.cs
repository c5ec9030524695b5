/*
 * Searches logins by sending the filter as SearchLoginRequest. Add and edit both open LoginAddView
 * in the popup region, and only edit passes the selected login's id. Edit, deactivate and activate
 * each depend on the selected result's IsActive: an active login can be edited or deactivated,
 * while an inactive one can only be reactivated. Because RefreshWhenNavigatedBackToView is true,
 * the search results refresh when the view is navigated back to.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Client.Modules.UserManagement.ViewModels
{
    /// <summary>
    /// Opened as "LoginManagementView" by the User Management tab (ADMIN_EDIT_LOGINMANAGEMENT, which
    /// covers every action here): login search results with add and edit (LoginAddView),
    /// deactivate and reactivate actions.
    /// </summary>
    [Export(typeof(ILoginManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class LoginManagementViewModel : SearchResultsViewModel<LoginFilterDTO, LoginHeaderDTO>, ILoginManagementViewModel
    {
        #region Fields

        private readonly DelegateCommand _addCommand;
        private readonly DelegateCommand _editCommand;

        #endregion

        #region Constructor

        [ImportingConstructor]
        public LoginManagementViewModel()
        {
            // Add has no CanExecute check, so the command can always run.
            _addCommand = new DelegateCommand(AddItem);
            _editCommand = new DelegateCommand(EditItem, CanEditItem);
        }

        #endregion

        #region Properties

        public override string Title
        {
            get { return "Login Management"; }
        }

        public ICommand AddCommand { get { return _addCommand; } }
        public ICommand EditCommand { get { return _editCommand; } }

        /// <summary>
        /// A saved login shows in the list once the add/edit popup closes.
        /// </summary>
        public override bool RefreshWhenNavigatedBackToView
        {
            get { return true; }
        }

        #endregion

        #region Command Handlers

        private void AddItem()
        {
            // With no parameters, the popup gets no id and opens for adding.
            NavigateToView("PopupRegion", "LoginAddView", null, null);
        }

        /// <summary>
        /// Only active logins can be edited. Inactive ones must be reactivated first.
        /// </summary>
        private bool CanEditItem()
        {
            return SelectedResult != null && SelectedResult.IsActive;
        }

        private void EditItem()
        {
            if (!CanEditItem())
            {
                // Stops direct calls that skip CanExecute when nothing is selected or the login is
                // inactive.
                throw new InvalidOperationException();
            }

            UriQuery navParams = new UriQuery();
            // The Guid travels as text under the "id" key, which makes the popup an edit of that
            // login.
            navParams.Add("id", SelectedResult.Id.ToString());
            NavigateToView("PopupRegion", "LoginAddView", navParams, null);
        }

        #endregion

        #region Methods

        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            // The base handles the rest of the selection change, and this call makes the edit
            // button follow the new selection.
            _editCommand.RaiseCanExecuteChanged();
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<LoginHeaderDTO>> callback)
        {
            DataService.DispatchRequest(new SearchLoginRequest { EntityFilter = Filter }, (Action<LoginSearchResponse>)callback);
        }

        /// <summary>
        /// CanDeactivate and CanActivate split on IsActive, so when a login is selected exactly one
        /// of them is true; with no selection, both are false.
        /// </summary>
        protected override bool CanDeactivate()
        {
            return SelectedResult != null && SelectedResult.IsActive;
        }

        protected override void DispatchDeactivateRequest()
        {
            // RemoveLoginRequest carries only the selected id; the response goes to the base's
            // OnDispatchedDeactivateRequest for the follow-up.
            DataService.DispatchRequest(new RemoveLoginRequest { EntityId = SelectedResult.Id }, (EmptyResponse response) =>
            {
                OnDispatchedDeactivateRequest(response);
            });
        }

        protected override bool CanActivate()
        {
            return SelectedResult != null && !SelectedResult.IsActive;
        }

        protected override void DispatchActivateRequest(Action<EmptyResponse> callback)
        {
            // The base's callback is passed straight through and receives the RecoverLoginRequest
            // response unchanged.
            DataService.DispatchRequest(new RecoverLoginRequest { EntityId = SelectedResult.Id }, callback);
        }

        #endregion
    }
}
