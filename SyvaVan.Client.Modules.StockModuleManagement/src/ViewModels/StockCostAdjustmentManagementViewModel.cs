/*
 * Search results screen that lists stock cost adjustments and offers an add command that opens the
 * add popup. On each navigation it picks up a stock item filter from the region context. AddItem
 * passes that same filter on as navigation data, so the add view model gets its filter through
 * GetDataFromRegionContext. Searches send the adjustment Filter, not the stock item filter, to the
 * server, and the list is set to refresh when navigation returns here.
 */
namespace SyvaVan.Client.Modules.StockModuleManagement.ViewModels
{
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
    using SyvaVan.Common.TransferObjects.Stock;

    [Export(typeof(IStockCostAdjustmentManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class StockCostAdjustmentManagementViewModel : SearchResultsViewModel<StockCostAdjustmentFilterDTO, StockCostAdjustmentHeaderDTO>, IStockCostAdjustmentManagementViewModel
    {
        #region Fields

        

        /// <summary>
        /// The add command.
        /// </summary>
        private DelegateCommand _addCommand;


        /// <summary>
        /// The stock filter.
        /// </summary>
        private StockItemFilterDTO _stockFilter;



        #endregion // Fields


        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="StockCostAdjustmentManagementViewModel"/> class.
        /// </summary>
        [ImportingConstructor]
        public StockCostAdjustmentManagementViewModel()
        {
       

            // CanAddItem checks SaveEditStockCostAdjustment, the same permission the add view
            // model requires for saving.
            this._addCommand = new DelegateCommand(this.AddItem, this.CanAddItem);
        }

        #endregion // Constructors and Destructors


        #region IStockCostAdjustmentManagementViewModel Properties

        public override string Title
        {
            get
            {
                return "Stock Cost Adjustment Management";
            }
        }

        public ICommand AddCommand
        {
            get
            {
                return this._addCommand;
            }
        }

        #endregion // IStockCostAdjustmentManagementViewModel Properties

        #region Custom Methods

        private bool CanAddItem()
        {
            return this.AuthorizationService.HasPermission(PermissionEnum.SaveEditStockCostAdjustment);
        }

        private void AddItem()
        {
            // Execute can be reached without going through CanExecute, so the permission is
            // checked again and a failure throws instead of opening the popup.
            if (!this.CanAddItem())
            {
                throw new InvalidOperationException();
            }

            // No query string is passed; the captured stock item filter travels as the navigation
            // data argument.
            this.NavigateToView("PopupRegion", "StockCostAdjustmentAddView", null,  _stockFilter);
        }

        #endregion // Custom Methods

        #region Overrides

        /// <summary>
        /// Returning true asks the base to reload results when navigation comes back here, for
        /// example after the add popup closes.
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
            

            
            // Captured before the base navigation so that AddItem has a filter to hand on.
            this._stockFilter = this.GetDataFromRegionContext<StockItemFilterDTO>();

            base.OnNavigatedToView(navigationContext, callback);
        }

        
        /// <summary>
        /// The request carries this.Filter, the adjustment search filter, and is separate from
        /// _stockFilter.
        /// </summary>
        protected override void DispatchSearchRequest(Action<SearchEntityResponse<StockCostAdjustmentHeaderDTO>> callback)
        {
            this.DataService.DispatchRequest<SearchStockCostAdjustmentRequest, StockCostAdjustmentSearchResponse>(
                new SearchStockCostAdjustmentRequest { EntityFilter = this.Filter }, callback);
        }

        #endregion //Overrides
    }
}
