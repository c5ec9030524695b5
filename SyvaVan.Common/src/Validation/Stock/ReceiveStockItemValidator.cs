/*
 * Checks a received stock item under the Basic rule set: the stock id is required, a location and
 * a quantity above zero apply to accepted items, a rejection reason applies to rejected ones, and
 * dates are compared only when present. These rules run only when a caller names that rule set.
 */
using FluentValidation;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Common.Validation.Stock
{
    public sealed class ReceiveStockItemValidator : AbstractValidator<ReceiveStockFullDTO>
    {
        public ReceiveStockItemValidator()
        {
            RuleSet(ValidationLevel.Basic.ToString(), () =>
            {
                RuleFor(x => x.StockId)
                    .NotNull();

                RuleFor(x => x.StoreLocationId)
                    .NotNull()
                    .When(x => x.IsRejected == false);

                RuleFor(x => x.RejectionReasonId)
                    .NotNull()
                    .When(x => x.IsRejected == true);

                RuleFor(x => x.ReceivedQuantity)
                    .GreaterThan(0)
                    .When(x => x.IsRejected == false);

                RuleFor(x => x.ProductionDate.Value)
                    .LessThanOrEqualTo(x => System.DateTime.Now)
                    .When(x => x.ProductionDate.HasValue);

                RuleFor(x => x.ExpiryDate.Value)
                    .GreaterThanOrEqualTo(x => x.ProductionDate.Value)
                    .When(x => x.ProductionDate.HasValue
                            && x.ExpiryDate.HasValue);

                // Unlike the quantity rule above, this one ignores IsRejected, so it also applies
                // to rejected items. For example, received 10 with remaining 12 fails, and
                // remaining 10 passes.
                RuleFor(x => x.ReceivedQuantity)
                   .GreaterThanOrEqualTo(x => x.RemainingQuantity)
                   .WithMessage("Remaining quantity must be less than or equals to received quantity");


            });
        }
    }
}
