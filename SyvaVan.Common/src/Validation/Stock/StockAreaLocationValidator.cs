/*
 * Validates a stock area location: the Basic ruleset checks name and label lengths, non-negative
 * copies and charges, and a VAT flag, while the injected name check belongs to the default rules.
 */
using FluentValidation;
using SyvaVan.Common.TransferObjects.Stock;
using SyvaVan.Common.Validation.Stock.CustomValidation;

namespace SyvaVan.Common.Validation.Stock
{
    public sealed class StockAreaLocationValidator : AbstractValidator<StockAreaLocationFullDTO>
    {
        public StockAreaLocationValidator(IStockAreaLocationNameValidator stockSiteLocationNameValidator)
        {
            RuleSet(ValidationLevel.Basic.ToString(), () =>
                {
                    RuleFor(x => x.LocationName).NotEmpty().Length(1, 50);
                    RuleFor(x => x.Level1Label).NotEmpty().Length(1, 25);
                    RuleFor(x => x.Level2Label).NotEmpty().Length(1, 25);
                    RuleFor(x => x.Level3Label).NotEmpty().Length(1, 25);
                    // Zero is allowed for the copy count and for the charge and cost fields below;
                    // only negative values fail.
                    RuleFor(x => x.IssueNoteCopies).GreaterThanOrEqualTo(0);
                    RuleFor(x => x.DeliveryCharge).GreaterThanOrEqualTo(decimal.Zero);
                    RuleFor(x => x.ExtraCharge).GreaterThanOrEqualTo(decimal.Zero);
                    RuleFor(x => x.CostModifier).GreaterThanOrEqualTo(decimal.Zero);
                    RuleFor(x => x.AddVAT).NotNull();
                });

            // This rule sits outside the ruleset, so it runs when no ruleset is named, but not
            // when only Basic is requested.
            RuleFor(x => x.LocationName).SetValidator(stockSiteLocationNameValidator);
        }
    }
}
