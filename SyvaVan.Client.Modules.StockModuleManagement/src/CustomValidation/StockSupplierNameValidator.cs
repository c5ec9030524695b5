/*
 * Rejects a stock supplier name already used by a different supplier. During FluentValidation it
 * sends a synchronous by-name request through the MEF-injected dispatcher. It fails only if the
 * server returns a supplier whose Id differs from the one being validated. The message template
 * takes the rule's property name.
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
    [Export(typeof(IStockSupplierNameValidator))]
    public class StockSupplierNameValidator : PropertyValidator, IStockSupplierNameValidator
    {
        private readonly ISyncDispatcherService _dispatcherService;

        #region Constructor

        [ImportingConstructor]
        public StockSupplierNameValidator(ISyncDispatcherService dispatcherService)
            : base("{PropertyName} is already in use")
        {
            _dispatcherService = dispatcherService;
        }

        #endregion Constructor

        #region Protected members

        protected override bool  IsValid(PropertyValidatorContext context)
        {
            if (context.ParentContext is FluentValidation.ValidationContext<StockSupplierFullDTO>)
            {
                StockSupplierFullDTO dtoToValidate = (context.ParentContext as FluentValidation.ValidationContext<StockSupplierFullDTO>).InstanceToValidate;

                // Description is the name that is checked. A null DTO or an empty Description
                // passes with no server round trip.
                if (dtoToValidate != null && !string.IsNullOrEmpty(dtoToValidate.Description))
                {
                    var response = _dispatcherService.DispatchRequest<GetStockSupplierByNameRequest, StockSupplierResponse>(new GetStockSupplierByNameRequest()
                    {
                        Name = dtoToValidate.Description
                    });

                    // Example: a new supplier with Id X whose name matches existing Id Y fails. An
                    // existing supplier saved again under its own name returns Id X and passes.
                    return response.Entity == null || response.Entity.Id == dtoToValidate.Id || response.Entity.Id == Guid.Empty;
                }
            }

            return true;
        }

        #endregion Protected members
    }
}
