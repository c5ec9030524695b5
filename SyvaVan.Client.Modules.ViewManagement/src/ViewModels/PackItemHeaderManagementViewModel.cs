/*
 * Lists pack item headers with their usage counts and lets users add, edit, filter, deactivate and
 * recover them through popups and the inherited activation flow. Search, deactivate and recover
 * are overrides that dispatch typed requests and pass the responses back to base-class callbacks
 * or hooks. A header can be deactivated only when it is active and has zero usage, so a header in
 * use cannot be removed; recovery needs the CRUD permission. Edit is the only command re-queried
 * on selection change, as it is the only one whose predicate reads the selection.
 */
using System;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Core;
using System.Windows;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.Extensions;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    [Export(typeof(IPackItemHeaderManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class PackItemHeaderManagementViewModel : SearchResultsViewModel<PackItemHeaderFilterDTO, PackItemHeaderHeaderDTO>, IPackItemHeaderManagementViewModel
    {
        #region Fields

        private DelegateCommand _addCommand;
        private DelegateCommand _editCommand;
        private DelegateCommand _filterCommand;

        #endregion

        #region Constructors

        [ImportingConstructor]
        public PackItemHeaderManagementViewModel()
        {
            _addCommand = new DelegateCommand(Add, CanAdd);
            _editCommand = new DelegateCommand(Edit, CanEdit);
            _filterCommand = new DelegateCommand(FilterPackItemHeader);
        }

        #endregion

        #region Properties

        public override string Title
        {
            get { return "Headers"; }
        }

        /// <summary>
        /// Read from AuthorizationService on every get and never cached; no change notification is
        /// raised for it here.
        /// </summary>
        public Boolean IsMultiSite
        {
            get { return AuthorizationService.IsMultiSite; }
        }
        #endregion

        #region Commands

        public System.Windows.Input.ICommand AddCommand
        {
            get { return _addCommand; }
        }

        private Boolean CanAdd()
        {
            // Add ignores the selection entirely, so whether it is enabled depends only on the
            // CRUD permission.
            return AuthorizationService.HasPermission(Common.Enums.PermissionEnum.InstrumentTrackingPackHeaderCrud);
        }

        private void Add()
        {
            if (CanAdd() == false)
                throw new InvalidOperationException();
            
            // No query is passed, so the shared add/edit view opens without an id.
            NavigateToView("PopupRegion", "PackItemHeaderAddEditView");
        }
        
        public System.Windows.Input.ICommand EditCommand
        {
            get { return _editCommand; }
        }

        private Boolean CanEdit()
        {
            // Editing needs only the view permission, not CRUD, and is refused for an inactive
            // header until it is recovered.
            return SelectedResult != null
                && SelectedResult.IsActive
                && AuthorizationService.HasPermission(Common.Enums.PermissionEnum.InstrumentTrackingPackHeaderView);
        }

        private void Edit()
        {
            if (CanEdit() == false)
                throw new InvalidOperationException();

            var uriQuery = new UriQuery();
            uriQuery.Add("id", SelectedResult.Id.ToString());

            NavigateToView("PopupRegion", "PackItemHeaderAddEditView", uriQuery);
        }

        public System.Windows.Input.ICommand FilterCommand
        {
            get { return _filterCommand; }
        }

        private void FilterPackItemHeader()
        {
            // Hands the live Filter instance to the filter popup as its navigation parameter.
            NavigateToView("PopupRegion", "PackItemHeaderManagementFilterView", parameter: this.Filter);
        }
        #endregion

        #region Overrides

        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();

            // Add and Filter are not re-queried because neither predicate reads the selection.
            _editCommand.RaiseCanExecuteChanged();
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<PackItemHeaderHeaderDTO>> callback)
        {   
            DataService.DispatchRequest<SearchPackItemHeaderUsedRequest, SearchPackItemHeaderUsedResponse>(
                (new SearchPackItemHeaderUsedRequest() { EntityFilter = this.Filter }),
                response => { callback(response); }
            );
        }

        protected override Boolean CanDeactivate()
        {
            // UsageCount must be exactly zero: a header with a usage count of 1 cannot be
            // deactivated, even by a user with the remove permission.
            return (SelectedResult != null && SelectedResult.IsActive && SelectedResult.UsageCount == 0L && AuthorizationService.HasPermission(Common.Enums.PermissionEnum.InstrumentTrackingPackHeaderRemove));
        }

        protected override Boolean CanActivate()
        {
            return (SelectedResult != null && !SelectedResult.IsActive && AuthorizationService.HasPermission(Common.Enums.PermissionEnum.InstrumentTrackingPackHeaderCrud));
        }

        protected override void DispatchDeactivateRequest()
        {
            // Activation takes a callback, but here the response goes to the base
            // OnDispatchedDeactivateRequest hook.
            DataService.DispatchRequest<RemovePackItemHeaderRequest, EmptyResponse>(
                new RemovePackItemHeaderRequest 
                { 
                    EntityId = SelectedResult.Id 
                },
                response => { OnDispatchedDeactivateRequest(response); }
            );
        }

        protected override void DispatchActivateRequest(Action<EmptyResponse> callback)
        {
            DataService.DispatchRequest<RecoverPackItemHeaderRequest, EmptyResponse>(
                new RecoverPackItemHeaderRequest 
                { 
                    EntityId = SelectedResult.Id 
                },
                response => { callback(response); }
            ); 
        }

        /// <summary>
        /// Header-specific wording for the deactivate confirmation.
        /// </summary>
        protected override string DeactivateConfirmMessage
        {
            get { return "Are you sure you wish to deactivate the selected header?"; }
        }
        #endregion
    }
}
