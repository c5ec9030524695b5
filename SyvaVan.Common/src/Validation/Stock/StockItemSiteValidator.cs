/*
 * Under the Basic rule set, a site's minimum stock level, case cost and unit cost must each be
 * zero or more. A value of 0 passes and any negative value fails.
 */
using FluentValidation;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Common.Validation.Stock
{
    public sealed class StockItemSiteValidator : AbstractValidator<StockItemSiteDTO>
    {
        public StockItemSiteValidator()
        {
            RuleSet(ValidationLevel.Basic.ToString(), () =>
            {
                RuleFor(x => x.MinimumStockLevel)
                    .GreaterThanOrEqualTo(0);

                RuleFor(x => x.CaseCost)
                    .GreaterThanOrEqualTo(0);

                RuleFor(x => x.UnitCost)
                    .GreaterThanOrEqualTo(0);
            });
        }
    }
}
