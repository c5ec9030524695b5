/*
 * Rejects a stock area location name already used by a different record. It does this by asking
 * the server synchronously through the dispatcher while FluentValidation runs. MEF exports it
 * under its interface and supplies the dispatcher through the importing constructor. IsValid reads
 * the whole DTO from the parent context rather than the property value. It passes unless the
 * server returns a different record with the same name.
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
    [Export(typeof(IStockAreaLocationNameValidator))]
    public class StockAreaLocationNameValidator : PropertyValidator, IStockAreaLocationNameValidator
    {
        private readonly ISyncDispatcherService _dispatcherService;

        #region Constructor

        [ImportingConstructor]
        public StockAreaLocationNameValidator(ISyncDispatcherService dispatcherService)
            : base("{PropertyName} is already in use")
        {
            _dispatcherService = dispatcherService;
        }

        #endregion Constructor

        #region Protected members

        protected override bool IsValid(PropertyValidatorContext context)
        {
            if (context.ParentContext is FluentValidation.ValidationContext<StockAreaLocationFullDTO>)
            {
                StockAreaLocationFullDTO dtoToValidate = (context.ParentContext as FluentValidation.ValidationContext<StockAreaLocationFullDTO>).InstanceToValidate;

                // LocationName is read from the DTO itself, not from context.PropertyValue, so the
                // check is the same whichever property the rule is attached to.
                if (dtoToValidate != null && !string.IsNullOrEmpty(dtoToValidate.LocationName))
                {
                    var response = _dispatcherService.DispatchRequest<GetStockAreaLocationByLocationRequest, StockAreaLocationResponse>(new GetStockAreaLocationByLocationRequest()
                    {
                        LocationName = dtoToValidate.LocationName
                    });

                    // Passes when nothing is found, when the match carries this DTO's own Id (an
                    // edit that keeps its name), or when the match's Id is Guid.Empty. Example:
                    // saving Id X named "North" while the server returns "North" with Id Y gives
                    // false.
                    return response.Entity == null || response.Entity.Id == dtoToValidate.Id || response.Entity.Id == Guid.Empty;
                }
            }

            // A different context type, a null DTO or an empty name skips the server call and
            // passes.
            return true;
        }

        #endregion Protected members
    }
}
