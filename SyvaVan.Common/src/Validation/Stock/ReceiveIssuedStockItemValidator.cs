/*
 * Checks a stock item being received under the Basic rule set: the stock id must be present, and
 * the optional production and expiry dates must be consistent.
 */
namespace SyvaVan.Common.Validation.Stock {
  using FluentValidation;
  using SyvaVan.Common.TransferObjects.Stock;
  using SyvaVan.Common.Validation;

  public sealed class ReceiveIssuedStockItemValidator : AbstractValidator<ReceiveEditStockItemDTO> {
    public ReceiveIssuedStockItemValidator() {
      this.RuleSet(ValidationLevel.Basic.ToString(), () => {
        this.RuleFor(x => x.StockId).NotNull();

        // The When clause guards the read of Value, and a production date later than the current
        // local time fails.
        this.RuleFor(x => x.ProductionDate.Value)
            .LessThanOrEqualTo(x => System.DateTime.Now)
            .When(x => x.ProductionDate.HasValue);

        // Applies only when both dates are set; an expiry equal to the production date passes,
        // while one a day earlier fails.
        this.RuleFor(x => x.ExpiryDate.Value)
            .GreaterThanOrEqualTo(x => x.ProductionDate.Value)
            .When(x => x.ProductionDate.HasValue && x.ExpiryDate.HasValue);
      });
    }
  }
}
