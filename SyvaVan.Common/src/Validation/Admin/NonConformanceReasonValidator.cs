/*
 * Validates a non-conformance reason under the Basic rule set, requiring a non-blank description
 * of at most 50 characters.
 */
namespace SyvaVan.Common.Validation.Admin
{
    using FluentValidation;
    using SyvaVan.Common.TransferObjects.Admin;

    public sealed class NonConformanceReasonValidator : AbstractValidator<NonConformanceReasonFullDTO>
    {
        public NonConformanceReasonValidator()
        {
            RuleSet(ValidationLevel.Basic.ToString(), () =>
            {
                RuleFor(l => l.Description).NotEmpty().Length(1, 50);
            });
        }
    }
}
