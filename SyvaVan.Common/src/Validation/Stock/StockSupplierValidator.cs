/*
 * Validates a stock supplier: the length rules run only in the Basic rule set, while the injected
 * name validator is attached outside any rule set.
 */
namespace SyvaVan.Common.Validation.Stock {
  using FluentValidation;
  using SyvaVan.Common.TransferObjects.Stock;
  using SyvaVan.Common.Validation;
  using SyvaVan.Common.Validation.Stock.CustomValidation;

  public sealed class StockSupplierValidator : AbstractValidator<StockSupplierFullDTO> {
    public StockSupplierValidator(IStockSupplierNameValidator stockSupplierNameValidator) {
      this.RuleSet(ValidationLevel.Basic.ToString(), () => {
        this.RuleFor(x => x.Description).NotEmpty().Length(1, 50);

        // A null or empty code is skipped, so the code is optional; when given, it must be 1 to 50
        // characters.
        this.RuleFor(x => x.CoreCode).Length(1, 50).When(x => !string.IsNullOrEmpty(x.CoreCode));
      });

      // Because this rule sits outside the rule set, it runs with FluentValidation's default rules
      // rather than when only Basic is requested.
      this.RuleFor(x => x.Description).SetValidator(stockSupplierNameValidator);
    }
  }
}
