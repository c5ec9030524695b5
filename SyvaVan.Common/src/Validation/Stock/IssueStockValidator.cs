/*
 * Defines the validator for IssueStockDTO with a Basic rule set that registers no rules of its
 * own.
 */
namespace SyvaVan.Common.Validation.Stock {
  using FluentValidation;
  using SyvaVan.Common.TransferObjects.Stock;
  using SyvaVan.Common.Validation;

  public sealed class IssueStockValidator : AbstractValidator<IssueStockDTO> {
    public IssueStockValidator() {
      this.RuleSet(ValidationLevel.Basic.ToString(), () => {
      });
    }
  }
}
