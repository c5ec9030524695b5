/*
 * Rejects a stock manufacturer name already used by a different manufacturer. It sends a
 * synchronous by-name request through the injected dispatcher during FluentValidation and compares
 * Ids. MEF exports it under its interface. The message template takes the rule's property name.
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
    [Export(typeof(IStockManufacturerNameValidator))]
    public class StockManufacturerNameValidator : PropertyValidator, IStockManufacturerNameValidator
    {
        private readonly ISyncDispatcherService _dispatcherService;

        #region Constructor

        [ImportingConstructor]
        public StockManufacturerNameValidator(ISyncDispatcherService dispatcherService)
            : base("{PropertyName} is already in use")
        {
            _dispatcherService = dispatcherService;
        }

        #endregion Constructor

        #region Protected members

        protected override bool IsValid(PropertyValidatorContext context)
        {
            if (context.ParentContext is FluentValidation.ValidationContext<StockManufacturerFullDTO>)
            {
                StockManufacturerFullDTO dtoToValidate = (context.ParentContext as FluentValidation.ValidationContext<StockManufacturerFullDTO>).InstanceToValidate;

                // The name checked is the DTO's Description field, whichever property the rule is
                // attached to. An empty Description skips the lookup and passes.
                if (dtoToValidate != null && !string.IsNullOrEmpty(dtoToValidate.Description))
                {
                    var response = _dispatcherService.DispatchRequest<GetStockManufacturerByNameRequest, StockManufacturerResponse>(new GetStockManufacturerByNameRequest()
                    {
                        Name = dtoToValidate.Description
                    });

                    // Passes when no manufacturer is returned, when the returned one is this same
                    // record, or when its Id is Guid.Empty. Example: renaming Id X to a name held
                    // by Id Y fails.
                    return response.Entity == null || response.Entity.Id == dtoToValidate.Id || response.Entity.Id == Guid.Empty;
                }
            }

            return true;
        }

        #endregion Protected members
    }
}
