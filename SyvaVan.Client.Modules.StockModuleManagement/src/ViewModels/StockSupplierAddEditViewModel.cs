/*
 * Add/edit popup for a stock supplier's description and core code, with validation supplied by
 * StockSupplierValidator built around the injected name validator. Adding starts from a default
 * model marked active. Editing fetches the supplier by id, replaces Model with the server's copy,
 * and only then calls the navigation callback. Saving chooses the add or edit permission from
 * IsEditing, sends the model, and invalidates the "SiteSettingsClient" entry before passing the
 * returned entity to onSaved.
 */
namespace SyvaVan.Client.Modules.StockModuleManagement.ViewModels
{
    using System;
    using System.ComponentModel.Composition;

    using Microsoft.Practices.Prism.Regions;

    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.Enums;
    using SyvaVan.Common.Requests.Stock;
    using SyvaVan.Common.Responses.Stock;
    using SyvaVan.Common.TransferObjects.Stock;
    using SyvaVan.Common.Validation.Stock;
    using SyvaVan.Common.Validation.Stock.CustomValidation;

    [Export(typeof(IStockSupplierAddEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class StockSupplierAddEditViewModel : AddEditRecordViewModel<StockSupplierFullDTO>, IStockSupplierAddEditViewModel
    {
        #region Constructors and Destructors

        [ImportingConstructor]
        public StockSupplierAddEditViewModel(IStockSupplierNameValidator stockSupplierNameValidator)
        {
            // The name validator arrives through the MEF importing constructor and is wrapped
            // once; the resulting Validator is kept for the lifetime of this instance.
            this.Validator = new StockSupplierValidator(stockSupplierNameValidator);
        }

        #endregion // Constructors and Destructors


        #region IStockSupplierAddEditViewModel Properties

        public string Description
        {
            get
            {
                return this.Model.Description;
            }

            set
            {
                // Writes through to Model and notifies only on an actual change; CoreCode below
                // follows the same pattern.
                if (this.Model.Description != value)
                {
                    this.Model.Description = value;
                    this.RaisePropertyChanged(() => this.Description);
                }
            }
        }

        public string CoreCode
        {
            get
            {
                return this.Model.CoreCode;
            }

            set
            {
                if (this.Model.CoreCode != value)
                {
                    this.Model.CoreCode = value;
                    this.RaisePropertyChanged(() => this.CoreCode);
                }
            }
        }

        #endregion // IStockSupplierAddEditViewModel Properties



        #region Overrides

        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();

            this.Title = "Add Stock Supplier";
        }

        protected override void CreateDefaultModel()
        {
            // New suppliers start active; IsActive is not exposed for editing here.
            this.Model = new StockSupplierFullDTO() { IsActive = true };
        }


        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            // The title is set at once, before the asynchronous fetch completes.
            this.Title = "Edit Stock Supplier";

            this.DataService.DispatchRequest<GetStockSupplierRequest, StockSupplierResponse>(
            new GetStockSupplierRequest { EntityId = id }, response =>
            {
                // The whole Model is replaced by the server entity, and callback runs only after
                // that so the base continues with the loaded data.
                this.Model = response.Entity;
                callback();
            });
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Only forwards to the base.
            base.OnNavigatedToView(navigationContext, callback);
        }

        protected override PermissionEnum GetSavePermission()
        {
            // For example, editing needs SaveEditStockSupplier and adding needs
            // SaveAddStockSupplier, the same permissions the management screen's edit and add
            // commands check.
            return this.IsEditing
                ? PermissionEnum.SaveEditStockSupplier
                : PermissionEnum.SaveAddStockSupplier;
        }

        protected override void DispatchSaveRequest(Action<StockSupplierFullDTO> onSaved)
        {
            this.DataService.DispatchRequest<SaveStockSupplierRequest, StockSupplierResponse>(
                new SaveStockSupplierRequest { Entity = this.Model }, response =>
                {   this.DataService.Invalidate("SiteSettingsClient");
                    onSaved(response.Entity);
                });
        }

        #endregion // Overrides
    }
}
