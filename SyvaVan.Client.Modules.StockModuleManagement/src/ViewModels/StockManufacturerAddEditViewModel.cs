/*
 * Backs the add and edit popup for a stock manufacturer, with Description and CoreCode bound
 * straight to the Model DTO. The constructor wraps the injected name validator in the manufacturer
 * validator. A new record starts as an active DTO with nothing else set, while editing fetches the
 * record by id and invokes the callback once Model is replaced. Saving dispatches a save request,
 * invalidates the site settings entry and passes the returned entity to the caller.
 */
#region

using System;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Requests.Stock;
using SyvaVan.Common.Responses.Stock;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Stock;
using SyvaVan.Common.Validation.Stock;
using SyvaVan.Common.Validation.Stock.CustomValidation;
using SyvaVan.Common.Enums;
using FluentValidation;

#endregion

namespace SyvaVan.Client.Modules.StockModuleManagement.ViewModels
{
    [Export(typeof(IStockManufacturerAddEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class StockManufacturerAddEditViewModel :
        AddEditRecordViewModel<StockManufacturerFullDTO>,
        IStockManufacturerAddEditViewModel
    {

        [ImportingConstructor]
        public StockManufacturerAddEditViewModel(IStockManufacturerNameValidator stockManufacturerNameValidator)
        {
            Validator = new StockManufacturerValidator(stockManufacturerNameValidator);

        }


        public string Description
        {
            get { return Model.Description; }
            // As with CoreCode, the setter writes and notifies only on a real change, and the
            // getter needs Model to be assigned first.
            set
            {
                if (Model.Description != value)
                {
                    Model.Description = value;
                    RaisePropertyChanged(() => Description);
                }
            }
        }


        public String CoreCode
        {
            get
            {
                return Model.CoreCode;
            }
            set
            {
                if (Model.CoreCode != value)
                {
                    Model.CoreCode = value;
                    RaisePropertyChanged(() => CoreCode);
                }
            }
        }

        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();
            Title = "Add Stock Manufacturer";
        }

        protected override void CreateDefaultModel()
        {
            // Only IsActive is preset, so Description and CoreCode keep their default values until
            // the user fills them in.
            Model = new StockManufacturerFullDTO()
            {
                IsActive = true
            };

        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            base.Title = "Edit Stock Manufacturer";
            // Model is replaced from the response before callback runs, so the callback sees the
            // loaded record.
            DataService.DispatchRequest<GetStockManufacturerRequest, StockManufacturerResponse>(new GetStockManufacturerRequest() { EntityId = id }, response =>
            {
                Model = response.Entity;
                callback();
            });
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
        }

        protected override PermissionEnum GetSavePermission()
        {
            // A new record needs AddStockManufacturer and an existing one UpdateStockManufacturer.
            if (!IsEditing)
                return PermissionEnum.AddStockManufacturer;

            return PermissionEnum.UpdateStockManufacturer;
        }

        protected override void DispatchSaveRequest(Action<StockManufacturerFullDTO> onSaved)
        {
            DataService.DispatchRequest<SaveStockManufacturerRequest, StockManufacturerResponse>(
                new SaveStockManufacturerRequest
                {
                    Entity = Model
                }, response =>
                {
                    // Invalidation is requested before onSaved so it has already happened when the
                    // caller reacts; the entity handed on comes from the response rather than from
                    // the local Model.
                    DataService.Invalidate("SiteSettingsClient");      
                    onSaved(response.Entity);
                }
            );
        }


    }
}
