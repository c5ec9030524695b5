/*
 * Shows theatre user search results and offers filter, add, edit, activate and deactivate
 * commands, each gated by its own theatre user permission. It follows the same flow as the group
 * screen: searches send the current Filter, a change of selection re-checks edit availability, and
 * add and edit open a shared add/edit view in the popup region. It has no workstation handling and
 * no data service of its own.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.TheatreManagement.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Theatre;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Theatre;
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    /// <summary>
    /// ViewModel to manage the TheatreUser search results.
    /// </summary>
    [Export(typeof(ITheatreUserManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class TheatreUserManagementViewModel : SearchResultsViewModel<TheatreUserFilterDTO,
        TheatreUserHeaderDTO>, ITheatreUserManagementViewModel
    {
        #region Constants & Variables

        /// <summary>
        /// Filter has no can-execute check; add and edit are gated by CanAddItem and CanEditItem.
        /// </summary>
        private DelegateCommand _filterCommand;
        private DelegateCommand _addCommand;
        private DelegateCommand _editCommand;

        #endregion Constants & Variables

        #region Constructor

        /// <summary>
        /// The importing constructor takes no imports, so everything this class needs comes from
        /// the base class.
        /// </summary>
        [ImportingConstructor]
        public TheatreUserManagementViewModel()
        {
            this._filterCommand = new DelegateCommand(this.FilterItem);
            this._addCommand = new DelegateCommand(this.AddItem, this.CanAddItem);
            this._editCommand = new DelegateCommand(this.EditItem, this.CanEditItem);
        }

        #endregion Constructor

        #region ViewModel Construction

        public override string Title => "Theatre User Management";

        public ICommand FilterCommand
        {
            get { return this._filterCommand; }
        }

        public ICommand AddCommand
        {
            get { return this._addCommand; }
        }

        public ICommand EditCommand
        {
            get { return this._editCommand; }
        }

        #endregion ViewModel Construction

        #region Command Implementation

        private void FilterItem()
        {
            NavigateToView("PopupRegion", "TheatreUserFilterView", null, Filter);
        }

        private bool CanAddItem()
        {
            return AuthorizationService.HasPermission(PermissionEnum.TheatreUserAdd);
        }

        private void AddItem()
        {
            // Throws if the command is executed directly without the add permission.
            if (!CanAddItem())
            {
                throw new InvalidOperationException();
            }

            NavigateToView("PopupRegion", "TheatreUserAddEditView", null, null);
        }

        /// <summary>
        /// Editing needs a selected user that is active, plus the edit permission.
        /// </summary>
        private bool CanEditItem()
        {
            return SelectedResult != null && SelectedResult.IsActive &&
                   AuthorizationService.HasPermission(PermissionEnum.TheatreUserEdit);
        }

        private void EditItem()
        {
            if (!CanEditItem()) { throw new InvalidOperationException(); }

            // Passing the selected user's Id as "id" makes the shared add/edit view load that
            // user; AddItem sends no query.
            var navQuery = new UriQuery();
            navQuery.Add("id", SelectedResult.Id.ToString());

            NavigateToView("PopupRegion", "TheatreUserAddEditView", navQuery, null);
        }

        #endregion Command Implementation

        #region Implementation of INavigateAware

        public override bool RefreshWhenNavigatedBackToView => true;
        #endregion Implementation of INavigateAware

        #region Search Implementation

        /// <summary>
        /// Only edit depends on the selection here, so it is the only command re-evaluated after
        /// the base handler.
        /// </summary>
        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();

            _editCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// The current Filter travels with the search request, and the callback receives the typed
        /// search response.
        /// </summary>
        protected override void DispatchSearchRequest(Action<SearchEntityResponse<TheatreUserHeaderDTO>> callback)
        {
            DataService.DispatchRequest<SearchTheatreUserRequest, TheatreUserSearchResponse>(
                new SearchTheatreUserRequest { EntityFilter = Filter },
                callback);
        }

        #endregion Search Implementation

        #region Activate/Deactivate Implementation

        /// <summary>
        /// Activation needs an inactive selected user and the activate permission.
        /// </summary>
        protected override bool CanActivate()
        {
            return SelectedResult != null &&
                   !SelectedResult.IsActive &&
                   AuthorizationService.HasPermission(PermissionEnum.TheatreUserActivate);
        }

        protected override void DispatchActivateRequest(Action<EmptyResponse> callback)
        {
            // The response is passed straight to the caller's callback.
            DataService.DispatchRequest<ActivateTheatreUserRequest, EmptyResponse>(
                new ActivateTheatreUserRequest { EntityId = SelectedResult.Id },
                response =>
                {
                    callback(response);
                }
            );
        }

        protected override bool CanDeactivate()
        {
            return SelectedResult != null &&
                   SelectedResult.IsActive &&
                   AuthorizationService.HasPermission(PermissionEnum.TheatreUserDeactivate);
        }

        /// <summary>
        /// Asks for a reason of up to 50 characters. Cancelling stops here without a request;
        /// otherwise the reason is sent with the selected user's Id, and the response goes to
        /// OnDispatchedDeactivateRequest.
        /// </summary>
        protected override void DispatchDeactivateRequest()
        {
            RaiseQuickTextRequest(
                "Enter Reason",
                new Common.TransferObjects.Core.QuickTextDTO
                {
                    UserPrompt = "Please enter the reason for removing the Theatre User",
                    MaxQuickTextLength = 50,
                    QuickText = string.Empty
                },
                (confirmed, content) =>
                {
                    if (!confirmed) 
                        return;

                    DataService.DispatchRequest<DeactivateTheatreUserRequest, EmptyResponse>(
                        new DeactivateTheatreUserRequest
                        {
                            EntityId = SelectedResult.Id,
                            DeactivationReason = content.QuickText
                        },
                        response =>
                        {
                            OnDispatchedDeactivateRequest(response);
                        }
                    );
                });
        }

        #endregion Activate/Deactivate Implementation
    }
}
