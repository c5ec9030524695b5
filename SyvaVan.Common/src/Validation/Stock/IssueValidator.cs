/*
 * Validates a stock issue by running IssueStockValidator on every IssueStocks entry; these rules
 * run only when validation requests the rule set named by ValidationLevel.Basic.
 */
namespace SyvaVan.Common.Validation.Stock {
  using FluentValidation;
  using SyvaVan.Common.TransferObjects.Stock;
  using SyvaVan.Common.Validation;

  public sealed class IssueValidator : AbstractValidator<StockIssueFullDTO> {
    public IssueValidator() {
      this.RuleSet(ValidationLevel.Basic.ToString(), () => {
        // Each issue line is validated with IssueStockValidator.
        this.RuleForEach(p => p.IssueStocks).SetValidator(new IssueStockValidator());
      });
    }
  }
}
