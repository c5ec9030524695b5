/*
 * Role list screen built on the shared search-results base, which holds the filter, the results
 * and the selection and calls the overrides here to search and to deactivate. Add and edit both
 * open RoleAddEditView in PopupRegion, edit with the selected role's id; the edit check and the
 * deactivate check use one rule, a selected active role.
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
    /// Opened as "RoleManagementView" by the User Management tab
    /// (ADMIN_EDIT_ROLEPERMISSIONSMANAGEMENT, which covers every action here): role search results
    /// with add and edit (RoleAddEditView) and deactivate actions. A removed role cannot be
    /// recovered: there is no request for it.
    /// </summary>
    [Export(typeof(IRoleManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class RoleManagementViewModel : SearchResultsViewModel<RoleFilterDTO, RoleHeaderDTO>, IRoleManagementViewModel
    {
        #region Fields

        private readonly DelegateCommand _addCommand;
        private readonly DelegateCommand _editCommand;

        #endregion

        #region Constructor

        [ImportingConstructor]
        public RoleManagementViewModel()
        {
            _addCommand = new DelegateCommand(AddItem);
            // Add has no can-execute check, so it is always enabled; edit is re-checked only when
            // OnSelectedResultChanged raises it.
            _editCommand = new DelegateCommand(EditItem, CanEditItem);
        }

        #endregion

        #region Properties

        public override string Title
        {
            get { return "Role Management"; }
        }

        public ICommand AddCommand { get { return _addCommand; } }
        public ICommand EditCommand { get { return _editCommand; } }

        /// <summary>
        /// A saved role shows in the list once the add/edit popup closes.
        /// </summary>
        public override bool RefreshWhenNavigatedBackToView
        {
            get { return true; }
        }

        #endregion

        #region Command Handlers

        private void AddItem()
        {
            // No parameters are passed; that is the one difference from EditItem, which sends an
            // id.
            NavigateToView("PopupRegion", "RoleAddEditView", null, null);
        }

        /// <summary>
        /// Only active roles can be edited.
        /// </summary>
        private bool CanEditItem()
        {
            return SelectedResult != null && SelectedResult.IsActive;
        }

        private void EditItem()
        {
            // Stops a direct call made while edit is disabled, e.g. with nothing selected or with
            // an inactive role.
            if (!CanEditItem())
            {
                throw new InvalidOperationException();
            }

            UriQuery navParams = new UriQuery();
            // Only the id is sent; the popup gets it as the "id" query entry.
            navParams.Add("id", SelectedResult.Id.ToString());
            NavigateToView("PopupRegion", "RoleAddEditView", navParams, null);
        }

        #endregion

        #region Methods

        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            // Without this the edit button would keep the state it had for the previous selection.
            _editCommand.RaiseCanExecuteChanged();
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<RoleHeaderDTO>> callback)
        {
            // The base passes a callback typed on the generic response; the cast to
            // Action<RoleSearchResponse> works through delegate contravariance, as
            // RoleSearchResponse must derive from SearchEntityResponse<RoleHeaderDTO>.
            DataService.DispatchRequest(new SearchRoleRequest { EntityFilter = Filter }, (Action<RoleSearchResponse>)callback);
        }

        protected override bool CanDeactivate()
        {
            // Same rule as CanEditItem, so an inactive role cannot be deactivated again.
            return SelectedResult != null && SelectedResult.IsActive;
        }

        protected override void DispatchDeactivateRequest()
        {
            DataService.DispatchRequest(new RemoveRoleRequest { EntityId = SelectedResult.Id }, (EmptyResponse response) =>
            {
                // The reply carries no data; it goes back to the base to finish the deactivate.
                OnDispatchedDeactivateRequest(response);
            });
        }

        #endregion
    }
}
