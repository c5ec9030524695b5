/*
 * Drives the stock manufacturer list: it runs searches with the current Filter, opens the filter
 * and add/edit popups, and activates or deactivates the selected record. Filter, Add and Edit are
 * delegate commands. Add depends on the AddStockManufacturer permission; Edit also needs an active
 * selected row and is re-evaluated whenever the selection changes. Deactivation sends a remove
 * request and reports a failed response as a notification, while activation sends a recover
 * request and hands the response straight back.
 */
using System;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using System.ComponentModel.Composition;

using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Stock;
using SyvaVan.Common.Responses;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Stock;
using SyvaVan.Common.Responses.Stock;

namespace SyvaVan.Client.Modules.StockModuleManagement.ViewModels
{
    [Export(typeof (IStockManufacturerManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class StockManufacturerManagementViewModel :
        SearchResultsViewModel
            <StockManufacturerFilterDTO, StockManufacturerHeaderDTO>,
        IStockManufacturerManagementViewModel
    {
        private DelegateCommand _filterCommand;
        private DelegateCommand _addCommand;
        private DelegateCommand _editCommand;

        [ImportingConstructor]
        public StockManufacturerManagementViewModel()
        {
            // The filter command has no can-execute check, so it is always enabled; Add and Edit
            // are gated by their own checks.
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
            get { return "Stock Manufacturer Management"; }
        }

        #region Stock Manufacturer Details
        private void FilterItem()
        {
            // The current Filter is passed to the filter popup as its navigation parameter.
            NavigateToView("PopupRegion", "StockManufacturerFilterView", parameter: Filter);
        }

        #region Add
        private bool CanAddItem()
        {
            return AuthorizationService.HasPermission(PermissionEnum.AddStockManufacturer);
        }

        private void AddItem()
        {
            // The permission is checked again on execution, so invoking the command without it
            // throws instead of opening the popup.
            if(!CanAddItem())
                throw new InvalidOperationException();

            NavigateToView("PopupRegion", "StockManufacturerAddEditView");
        }
        #endregion

        #region Edit

        private bool CanEditItem()
        {
            return SelectedResult != null && SelectedResult.IsActive && AuthorizationService.HasPermission(PermissionEnum.UpdateStockManufacturer);
        }

        private void EditItem()
        {
            if (!CanEditItem())
                throw new InvalidOperationException();

            // The selected row's id is sent to the add/edit view as the id query value.
            UriQuery query = new UriQuery();
            query.Add("id",SelectedResult.Id.ToString());

            NavigateToView("PopupRegion", "StockManufacturerAddEditView", query);
        }

        #endregion

        #endregion

        public override bool RefreshWhenNavigatedBackToView
        {
            get { return true; }
        }

        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();

        // Edit's availability depends on SelectedResult, so the command is told to re-query it
        // after each selection change; Add depends only on permission and is not re-raised here.
        _editCommand.RaiseCanExecuteChanged();
        }

        protected override void DispatchSearchRequest(
            Action<SearchEntityResponse<
                StockManufacturerHeaderDTO>> callback)
        {

            // The current Filter is sent as the entity filter. The lambda's parameter type fixes
            // the response type for the dispatch, and the search response is passed on to callback
            // as the base search response.
            DataService.DispatchRequest(new SearchStockManufacturerRequest()
            {
                EntityFilter = Filter
            }, (StockManufacturerSearchResponse response) => callback(response));
        }

        protected override bool CanDeactivate()
        {
            // Deactivating needs an active row and RemoveStockManufacturer, while activating needs
            // an inactive row and reuses AddStockManufacturer. Because of the IsActive checks, at
            // most one of the two applies to a given row.
            return SelectedResult != null && SelectedResult.IsActive && AuthorizationService.HasPermission(PermissionEnum.RemoveStockManufacturer);
        }

        protected override bool CanActivate()
        {
            return SelectedResult != null && !SelectedResult.IsActive && AuthorizationService.HasPermission(PermissionEnum.AddStockManufacturer);
        }

        protected override void DispatchDeactivateRequest()
        {
            DataService.DispatchRequest<RemoveStockManufacturerRequest, EmptyResponse>(
                new RemoveStockManufacturerRequest
                {
                    EntityId = SelectedResult.Id
                }, response =>
                {
                    OnDispatchedDeactivateRequest(response);
                });
        }


        protected override void DispatchActivateRequest(
            Action<EmptyResponse> callback)
        {

            // Unlike deactivation, the recover response goes to callback unchecked, leaving
            // success handling to the caller.
            DataService.DispatchRequest<RecoverStockManufacturerRequest, EmptyResponse>(
                    new RecoverStockManufacturerRequest
                    {
                        EntityId = SelectedResult.Id
                    }, response =>  callback(response)
                );
        }

        protected override void OnDispatchedDeactivateRequest(
            EmptyResponse response)
        {
            // Only a successful response reaches the base handling; a failed one raises a Remove
            // Failed notification carrying the response's FailureReason instead.
            if (response.IsSuccess)
                base.OnDispatchedDeactivateRequest(response);
            else
                RaiseNotificationRequest("Remove Failed", response.FailureReason);
        }
    }
}
