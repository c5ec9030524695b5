/*
 * Checks a GTIN code assignment in a Basic rule set that requires 12 to 14 characters, all digits.
 */
using FluentValidation;

using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Validation.Admin
{
    public sealed class GTINAssignValidator : AbstractValidator<GTINAssignDTO>
    {
        public GTINAssignValidator()
        {            
            RuleSet(ValidationLevel.Basic.ToString(), () =>
            {
                RuleFor(l => l.GTINCode).Length(12,14);
                // The pattern alone would accept an empty string, but the length rule rejects it.
                RuleFor(l => l.GTINCode).Matches("^[0-9]*$").WithMessage("GTIN code must be wholly numeric");
            });
        }
    }
}
