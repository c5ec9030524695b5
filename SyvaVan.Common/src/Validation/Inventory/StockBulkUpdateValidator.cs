using FluentValidation;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Validation.Inventory.CustomValidation;

namespace SyvaVan.Common.Validation.Inventory
{
    /// <summary>
    /// Validates any given change to a product code where multiple items would be effected.
    /// </summary>
    public sealed class StockBulkUpdateValidator : AbstractValidator<StockBulkUpdateDTO>
    {
        public StockBulkUpdateValidator(ISettingsReader settingsReader, IStockUserCodeValidator stockUserCodeValidator)
        {
            // The Basic rule set is empty, so validating with only that rule set checks nothing
            // here; the product code rule sits outside any rule set.
            RuleSet(ValidationLevel.Basic.ToString(), () =>
            {
            });

            // ProductCodeId must be non-null only when ProductCodeInvalid is set; otherwise a null
            // product code passes.
            RuleFor(s => s.StockChanges.ProductCodeId).NotNull().When(s => s.ProductCodeInvalid).WithMessage("Product Code does not exist");
        }

    }
}
