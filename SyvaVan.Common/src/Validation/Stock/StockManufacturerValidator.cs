/*
 * Validates stock manufacturers: Basic checks description and core code length, and the default
 * rule set passes the description to an injected name validator.
 */
using FluentValidation;
using SyvaVan.Common.TransferObjects.Stock;
using SyvaVan.Common.Validation.Stock.CustomValidation;

namespace SyvaVan.Common.Validation.Stock
{
    public sealed class StockManufacturerValidator : AbstractValidator<StockManufacturerFullDTO>
    {
        public StockManufacturerValidator(IStockManufacturerNameValidator stockManufacturerNameValidator)
        {
            RuleSet(ValidationLevel.Basic.ToString(), () =>
            {
                RuleFor(x => x.Description).NotEmpty().Length(1, 50);
                // An empty core code passes; otherwise it must be 1 to 50 characters.
                RuleFor(x => x.CoreCode).Length(1, 50).When(x => !string.IsNullOrEmpty(x.CoreCode));
            });

            RuleFor(x => x.Description).SetValidator(stockManufacturerNameValidator);
        }
    }
}
