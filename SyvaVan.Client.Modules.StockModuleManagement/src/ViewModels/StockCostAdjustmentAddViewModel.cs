/*
 * Popup view model that collects a cost adjustment amount and a choice between fixed and percent,
 * attaches the stock item filter it receives through the region context, and sends one save
 * request. Editing an existing adjustment is not supported. OnNavigatedToView captures the filter
 * and clears both choice flags before the base navigation runs. CanSave allows saving only for a
 * positive amount with a chosen type. DispatchSaveRequest copies the filter and the chosen type
 * onto the model, and OnSaved reports how many stock items the server updated.
 */
namespace SyvaVan.Client.Modules.StockModuleManagement.ViewModels
{
    using System;
    using System.ComponentModel.Composition;

    using Microsoft.Practices.Prism.Regions;

    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.Enums;
    using SyvaVan.Common.Requests.Admin;
    using SyvaVan.Common.Responses.Admin;
    using SyvaVan.Common.TransferObjects.Admin;
    using SyvaVan.Common.TransferObjects.Stock;

    [Export(typeof(IStockCostAdjustmentAddViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class StockCostAdjustmentAddViewModel : AddEditRecordViewModel<StockCostAdjustmentFullDTO>, IStockCostAdjustmentAddViewModel
    {
        #region Fields

        /// <summary>
        /// Fixed/percent choices live only in the view model, not in Model; they become
        /// Model.AdjustmentType only inside DispatchSaveRequest.
        /// </summary>
        private bool _isFixed;

        private bool _isPercent;

        /// <summary>
        /// Selects which stock items the adjustment applies to; read from the region context on
        /// each navigation and copied onto Model at save time.
        /// </summary>
        private StockItemFilterDTO _stockFilter;

        #endregion // Fields


        #region Constructors and Destructors

        [ImportingConstructor]
        public StockCostAdjustmentAddViewModel()
        {
        }

        #endregion // Constructors and Destructors


        #region IStockCostAdjustmentAddViewModel Properties

        /// <summary>
        /// Passed straight through from the authorization service, so no change notification is
        /// raised for it.
        /// </summary>
        public bool IsMultiSite
        {
            get
            {
                return this.AuthorizationService.IsMultiSite;
            }
        }

        /// <summary>
        /// Writes through to Model and notifies only on a real change, so bindings pushing the same
        /// value back do not cause repeat notifications.
        /// </summary>
        public float Adjustment
        {
            get
            {
                return this.Model.Adjustment;
            }

            set
            {
                if (this.Model.Adjustment != value)
                {
                    this.Model.Adjustment = value;
                    this.RaisePropertyChanged(() => this.Adjustment);
                }
            }
        }

        #endregion // IStockCostAdjustmentAddViewModel Properties

        /// <summary>
        /// IsFixed and IsPercent are independent flags and neither setter clears the other, so both
        /// can be true; in that case DispatchSaveRequest picks Fixed.
        /// </summary>
        public bool IsFixed
        {
            get { return this._isFixed; }
            set
            {
                if (this._isFixed != value)
                {
                    this._isFixed = value;
                    this.RaisePropertyChanged(() => this.IsFixed);
                }
            }
        }

        public bool IsPercent
        {
            get { return this._isPercent; }
            set
            {
                if (this._isPercent != value)
                {
                    this._isPercent = value;
                    this.RaisePropertyChanged(() => this.IsPercent);
                }
            }
        }

        public bool IncludeZeroCost
        {
            get
            {
                return this.Model.IncludeZeroCost;
            }

            set
            {
                if (this.Model.IncludeZeroCost != value)
                {
                    this.Model.IncludeZeroCost = value;
                    this.RaisePropertyChanged(() => this.IncludeZeroCost);
                }
            }
        }

        #region Overrides

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            this._stockFilter = this.GetDataFromRegionContext<StockItemFilterDTO>();

            // Backing fields are set directly, so the flags are cleared on every navigation
            // without raising change notifications.
            this._isFixed = false;
            this._isPercent = false;

            base.OnNavigatedToView(navigationContext, callback);
        }

        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();

            this.Title = "Stock Cost Adjustment";
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            // This view model is add-only, so navigating to it with an id for editing fails here.
            throw new InvalidOperationException();
        }

        protected override void CreateDefaultModel()
        {
            this.Model = new StockCostAdjustmentFullDTO()
            {
                IncludeZeroCost = false
            };
        }

        public override bool CanSave()
        {
            // Example: IsPercent true with Adjustment 10 defers to base.CanSave, while Adjustment
            // 0, a negative value, or neither flag set returns false without asking the base.
            if (this._isFixed || this._isPercent)
            {
                if (this.Adjustment > 0)
                {
                    return base.CanSave();
                }
            }

            return false;
        }

        protected override PermissionEnum GetSavePermission()
        {
            return PermissionEnum.SaveEditStockCostAdjustment;
        }

        protected override void DispatchSaveRequest(Action<StockCostAdjustmentFullDTO> onSaved)
        {
            this.Model.StockFilter = this._stockFilter;
            // Any case other than IsFixed being true, including both flags false, is sent as
            // Percent.
            if (this._isFixed)
            {
                this.Model.AdjustmentType = CostAdjustmentTypeEnum.Fixed;
            }
            else
            {
                this.Model.AdjustmentType = CostAdjustmentTypeEnum.Percent;
            }

            // onSaved receives the entity returned by the server, not the local Model.
            this.DataService.DispatchRequest<SaveStockCostAdjustmentRequest, StockCostAdjustmentResponse>(
                new SaveStockCostAdjustmentRequest { Entity = this.Model }, response => onSaved(response.Entity));
        }

        protected override void OnSaved(StockCostAdjustmentFullDTO entity)
        {
            base.OnSaved(entity);
            // StocksUpdated comes from the server's returned entity; for example 12 gives "12
            // Stock Items have had their Cost updated".
            var message = entity.StocksUpdated + " Stock Items have had their Cost updated";
            this.RaiseNotificationRequest("Items Updated", message);
        }

        #endregion //Overrides
    }
}
