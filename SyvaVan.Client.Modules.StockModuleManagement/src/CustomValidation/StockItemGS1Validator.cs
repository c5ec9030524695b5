/*
 * Rejects a GS1 code already used by a different stock item. It performs a synchronous server
 * lookup inside FluentValidation. MEF exports the validator under its interface and injects the
 * synchronous dispatcher. IsValid pulls the whole StockItemFullDTO from the parent context. It
 * fails only when the lookup returns another item's Id.
 */
using System;
using System.ComponentModel.Composition;
using FluentValidation.Validators;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Requests.Stock;
using SyvaVan.Common.Responses.Stock;
using SyvaVan.Common.TransferObjects.Stock;
using SyvaVan.Common.Validation.Stock.CustomValidation;

namespace SyvaVan.Client.Modules.StockModuleManagement.CustomValidation
{
    [Export(typeof(IStockItemGS1Validator))]
    public class StockItemGS1Validator : PropertyValidator, IStockItemGS1Validator
    {
        private readonly ISyncDispatcherService _dispatcherService;

        #region Constructor

        [ImportingConstructor]
        public StockItemGS1Validator(ISyncDispatcherService dispatcherService)
            : base("GS1 Code is already in use.")
        {
            _dispatcherService = dispatcherService;
        }

        #endregion Constructor

        #region Protected members

        /// <summary>
        /// Returns true for any context that is not a StockItemFullDTO, for a null instance, and
        /// when GS1 is empty.
        /// </summary>
        protected override bool IsValid(PropertyValidatorContext context)
        {
            if (context.ParentContext is FluentValidation.ValidationContext<StockItemFullDTO>)
            {
                StockItemFullDTO dtoToValidate = (context.ParentContext as FluentValidation.ValidationContext<StockItemFullDTO>).InstanceToValidate;

                if (dtoToValidate != null && !string.IsNullOrEmpty(dtoToValidate.GS1))
                {
                    // The GS1 value goes into the ProductCode field of the same product-code
                    // lookup that StockItemProductCodeValidator sends. A clash is therefore
                    // whatever item the server returns for that code.
                    var response = _dispatcherService.DispatchRequest<GetStockItemByProductCodeRequest, StockItemResponse>(new GetStockItemByProductCodeRequest() { ProductCode = dtoToValidate.GS1 });

                    // Example: item Id X with a given GS1, where the server returns an item with
                    // Id Y, gives false and "GS1 Code is already in use." If the server returns Id
                    // X, Guid.Empty or no entity, the result is true.
                    return response.Entity == null || response.Entity.Id == dtoToValidate.Id || response.Entity.Id == Guid.Empty;
                }
            }

            return true;
        }

        #endregion Protected members
    }
}
