/*
 * Lists cost adjustments that match the current filter and opens the add popup for new ones. The
 * pack filter received on navigation is stored and forwarded unchanged to the add view, which
 * applies the adjustment to those packs. Search requests send the filter, results come back
 * through the base class callback, and the list searches again when the user returns to it.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    [Export(typeof(ICostAdjustmentManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class CostAdjustmentManagementViewModel
        : SearchResultsViewModel<CostAdjustmentFilterDTO, CostAdjustmentHeaderDTO>,
        ICostAdjustmentManagementViewModel
    {
        private DelegateCommand _addCommand;
        PackFilterDTO _packFilter;

        [ImportingConstructor]
        public CostAdjustmentManagementViewModel()
        {
            // The command is enabled only for users holding the same save permission that the add
            // view requires for saving.
            _addCommand = new DelegateCommand(AddItem, CanAddItem);
        }

        public override string Title
        {
            get
            {
                return "Cost Adjustment Management";
            }
        }

        public ICommand AddCommand
        {
            get
            {
                return _addCommand;
            }
        }

        private bool CanAddItem()
        {
            return this.AuthorizationService.HasPermission(
                PermissionEnum.InventoryManagementCostAdjustmentSave);
        }

        private void AddItem()
        {
            // Guards direct calls that bypass the command's enabled state.
            if (!CanAddItem())
            {
                throw new InvalidOperationException();
            }

            // Opens the add view in the popup region with no id and the stored pack filter as
            // data, which the add view reads with GetDataFromRegionContext.
            NavigateToView(
                "PopupRegion",
                "CostAdjustmentAddView", null, _packFilter);
        }

        /// <summary>
        /// Asks for a fresh search whenever this view is shown again, such as after the add popup
        /// closes.
        /// </summary>
        public override bool RefreshWhenNavigatedBackToView
        {
            get
            {
                return true;
            }
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            _packFilter = GetDataFromRegionContext<PackFilterDTO>();

            base.OnNavigatedToView(navigationContext, callback);
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<CostAdjustmentHeaderDTO>> callback)
        {
            // The generic callback is cast to the concrete response type that this search request
            // returns.
            this.DataService.DispatchRequest(
                new SearchCostAdjustmentRequest
                {
                    EntityFilter = this.Filter,
                },
                (Action<CostAdjustmentSearchResponse>)callback);
        }
    }
}
