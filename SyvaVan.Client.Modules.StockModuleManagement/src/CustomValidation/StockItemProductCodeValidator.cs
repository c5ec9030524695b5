/*
 * Rejects a stock item product code that a different stock item already uses. During
 * FluentValidation it sends a synchronous by-product-code request through the injected dispatcher.
 * It compares the Id of the returned item with the Id of the DTO being validated. MEF exports it
 * under its interface.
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
    [Export(typeof(IStockItemProductCodeValidator))]
    public class StockItemProductCodeValidator : PropertyValidator, IStockItemProductCodeValidator
    {
        private readonly ISyncDispatcherService _dispatcherService;

        #region Constructor

        [ImportingConstructor]
        public StockItemProductCodeValidator(ISyncDispatcherService dispatcherService)
            : base("Product Code is already in use.")
        {
            _dispatcherService = dispatcherService;
        }

        #endregion Constructor

        #region Protected members

        protected override bool IsValid(PropertyValidatorContext context)
        {
            if (context.ParentContext is FluentValidation.ValidationContext<StockItemFullDTO>)
            {
                StockItemFullDTO dtoToValidate = (context.ParentContext as FluentValidation.ValidationContext<StockItemFullDTO>).InstanceToValidate;

                // A null DTO or an empty ProductCode passes without a server call. The code value
                // comes from the DTO, not from context.PropertyValue.
                if (dtoToValidate != null && !string.IsNullOrEmpty(dtoToValidate.ProductCode))
                {
                    var response = _dispatcherService.DispatchRequest<GetStockItemByProductCodeRequest, StockItemResponse>(new GetStockItemByProductCodeRequest() { ProductCode = dtoToValidate.ProductCode });

                    // An edit that keeps its own code passes, because the server returns the same
                    // Id. A new item whose code belongs to Id Y fails with "Product Code is
                    // already in use."
                    return response.Entity == null || response.Entity.Id == dtoToValidate.Id || response.Entity.Id == Guid.Empty;
                }
            }

            return true;
        }

        #endregion Protected members
    }
}
