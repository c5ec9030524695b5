/*
 * Drives a searchable, paged list of store location headers, with commands to filter, add, edit,
 * deactivate and reactivate entries. A search sends the current Filter in a
 * SearchStoreLocationRequest through the inherited DataService. The filter, add and edit actions
 * open popup views by name in PopupRegion. Add, edit, deactivate and activate each require a
 * permission from AuthorizationService, and edit, deactivate and activate also depend on the
 * selected row and its IsActive flag. The default filter is narrowed to the user's stock area and
 * default site in the same way as in the filter popup's view model.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Stock;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Stock;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Client.Modules.StockModuleManagement.ViewModels
{
    /// <summary>
    /// KeepAlive = false tells Prism to remove this view from its region once it is deactivated,
    /// rather than keeping it alive after navigating away.
    /// </summary>
    [Export(typeof(IStockStoreLocationManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class StockStoreLocationManagementViewModel : SearchResultsViewModel<StoreLocationFilterDTO, StoreLocationHeaderDTO>, IStockStoreLocationManagementViewModel
    {
        private DelegateCommand _filterCommand;
        private DelegateCommand _addCommand;
        private DelegateCommand _editCommand;

        [ImportingConstructor]
        public StockStoreLocationManagementViewModel()
        {
            // Filtering has no CanExecute delegate, so it is always enabled. Add depends only on a
            // permission, while edit also depends on the current selection.
            _filterCommand = new DelegateCommand(FilterItem);
            _addCommand = new DelegateCommand(AddItem, CanAddItem);
            _editCommand = new DelegateCommand(EditItem, CanEditItem);
        }

        public ICommand FilterCommand
        {
            get { return _filterCommand; }
        }

        public ICommand AddCommand
        {
            get { return _addCommand; }
        }

        public ICommand EditCommand
        {
            get { return _editCommand; }
        }

        public override string Title
        {
            get { return "Stock Store Location Management"; }
        }

        #region Action Handlers

        private void FilterItem()
        {
            // The live Filter object is passed as the navigation parameter, so the popup receives
            // the filter currently in use.
            NavigateToView("PopupRegion", "StockStoreLocationFilterView", null, Filter);
        }

        private bool CanAddItem()
        {
            return AuthorizationService.HasPermission(PermissionEnum.AddStoreLocation);
        }

        private void AddItem()
        {
            // Execute can be called directly even while the command is disabled, so the permission
            // is checked again here and refused with an exception.
            if (!CanAddItem()) throw new InvalidOperationException();

            // No query is passed here, unlike EditItem, which sends the selected row's id.
            NavigateToView("PopupRegion", "StockStoreLocationAddEditView", null, null);
        }

        private bool CanEditItem()
        {
            // Inactive rows cannot be edited; they become editable only after CanActivate's path
            // reactivates them.
            return SelectedResult != null &&
                   SelectedResult.IsActive &&
                   AuthorizationService.HasPermission(PermissionEnum.EditStoreLocation);
        }

        private void EditItem()
        {
            if (!CanEditItem()) throw new InvalidOperationException();

            var query = new UriQuery();
            // The id travels as a string query value; for example, a row with Id 42 opens the view
            // with id=42.
            query.Add("id", SelectedResult.Id.ToString());
            NavigateToView("PopupRegion", "StockStoreLocationAddEditView", query, null);
        }
        #endregion

        public override bool RefreshWhenNavigatedBackToView
        {
            get { return true; }
        }

        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            // Edit's availability depends on SelectedResult, so bound controls must re-query
            // CanEditItem whenever the selection moves. AddCommand needs no such refresh.
            _editCommand.RaiseCanExecuteChanged();
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<StoreLocationHeaderDTO>> callback)
        {
            var request = new SearchStoreLocationRequest()
            {
                EntityFilter = Filter
            };
            // The response goes straight to the base class's callback; no result processing
            // happens here.
            DataService.DispatchRequest<SearchStoreLocationRequest, StoreLocationSearchResponse>(request, callback);
        }

        protected override bool CanDeactivate()
        {
            // Only active rows can be deactivated, and CanActivate allows only inactive ones, so
            // for a given selection at most one of the two is enabled.
            return SelectedResult != null &&
                   SelectedResult.IsActive &&
                   AuthorizationService.HasPermission(PermissionEnum.RemoveStoreLocation);
        }

        protected override void DispatchDeactivateRequest()
        {
            var request = new RemoveStoreLocationRequest()
            {
                EntityId = SelectedResult.Id
            };
            // This override receives no callback, so the response is routed to
            // OnDispatchedDeactivateRequest instead.
            DataService.DispatchRequest<RemoveStoreLocationRequest, EmptyResponse>(request, response => { OnDispatchedDeactivateRequest(response); });
        }

        protected override void OnDispatchedDeactivateRequest(EmptyResponse response)
        {
            // Only a successful removal reaches the base handling. A failure shows a "Remove
            // Failed" notification with the response's FailureReason and skips it.
            if (response.IsSuccess)
            {
                base.OnDispatchedDeactivateRequest(response);
            }
            else
            {
                RaiseNotificationRequest("Remove Failed", response.FailureReason);
            }
        }

        protected override bool CanActivate()
        {
            return SelectedResult != null &&
                   !SelectedResult.IsActive &&
                   AuthorizationService.HasPermission(PermissionEnum.RecoverStoreLocation);
        }

        protected override void DispatchActivateRequest(Action<EmptyResponse> callback)
        {
            var request = new RecoverStoreLocationRequest()
            {
                EntityId = SelectedResult.Id
            };
            // Unlike deactivation, the activate response is passed unchanged to the supplied
            // callback, which then handles both success and failure.
            DataService.DispatchRequest<RecoverStoreLocationRequest, EmptyResponse>(request, response => { callback(response); });
        }

        protected override void CreateDefaultFilter(Action<StoreLocationFilterDTO> callback)
        {
            base.CreateDefaultFilter(callback);
            // An area is applied only when the user has one, while the site is always set to the
            // user's default.
            if (this.AuthorizationService.StockAreaLocationId.HasValue)
            {
                Filter.AreaLocationId = this.AuthorizationService.StockAreaLocationId.Value;
            }
            Filter.SiteLocationId = this.AuthorizationService.DefaultSiteLocationId;
        }
    }
}
