/*
 * Checks one batch issue history entry under the "Basic" rule set, so these rules run only when a
 * caller asks for that set; each field has its own independent rule.
 */
using FluentValidation;
using SyvaVan.Common.TransferObjects.IAP;

namespace SyvaVan.Common.Validation.IAP
{
    public sealed class BatchIssueHistoryValidator : AbstractValidator<BatchIssueHistoryDTO>
    {
        public BatchIssueHistoryValidator()
        {
            RuleSet(ValidationLevel.Basic.ToString(), () =>
                 {
                     // NotEmpty rejects null as well as the type's default value.
                     RuleFor(w => w.Quantity).NotEmpty();
                     RuleFor(w => w.BatchNumber).NotEmpty().Length(1, 60);
                     RuleFor(w => w.ScannedCode).NotEmpty().Length(1, 60);
                     RuleFor(w => w.Stock).NotNull();
                 });
        }
    }
}
