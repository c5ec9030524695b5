/*
 * Validates one stock transfer line under the Basic rule set: the stock and destination ids must
 * be set, the destination store must differ from the source store, and the quantity must be
 * positive and no more than what remains.
 */
namespace SyvaVan.Common.Validation.Stock {
  using FluentValidation;
  using SyvaVan.Common.TransferObjects.Stock;
  using SyvaVan.Common.Validation;

  public sealed class TransferStockItemValidator : AbstractValidator<TransferStockItemDTO> {
    public TransferStockItemValidator() {
      this.RuleSet(ValidationLevel.Basic.ToString(), () => {
        this.RuleFor(x => x.StockId).NotNull();
        this.RuleFor(x => x.ToStockAreaLocationId).NotNull();
        this.RuleFor(x => x.ToStoreLocationId).NotNull();

        // Compares two fields of the same DTO, so a transfer whose source and destination store
        // locations match fails with this message.
        this.RuleFor(x => x.ToStoreLocationId)
            .NotEqual(x => x.FromStoreLocationId)
            .WithMessage("To Store Location cannot be same as From Store Location");

        this.RuleFor(x => x.Quantity).GreaterThan(0);
        // Example: with 5 remaining, a quantity of 5 passes and 6 fails with this message, while 0
        // fails the rule above.
        this.RuleFor(x => x.Quantity).LessThanOrEqualTo(x => x.RemainingQuantity)
            .WithMessage("Transfer quantity must be less than or equals to remaining quantity");
      });
    }
  }
}
