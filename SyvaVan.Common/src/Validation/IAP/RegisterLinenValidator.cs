/*
 * Checks a linen registration under the "Basic" rule set; the code, description, cycle limit,
 * supplier and flag message each have their own rule.
 */
using FluentValidation;
using System;
using SyvaVan.Common.TransferObjects.IAP;

namespace SyvaVan.Common.Validation.IAP
{
    public sealed class RegisterLinenValidator : AbstractValidator<LinenDTO>
    {
        private const string AlphaNumericRegEx = "^[0-9a-zA-Z]*$";

        public RegisterLinenValidator()
        {
            RuleSet(ValidationLevel.Basic.ToString(),
                () =>
                {
                    // The pattern alone would accept an empty string, but NotEmpty and the length
                    // bound reject it; "AB12" passes and "AB-12" fails.
                    RuleFor(e => e.UniqueCode).NotEmpty().Length(1, 20).Matches(AlphaNumericRegEx);
                    RuleFor(e => e.Description).NotEmpty().Length(1, 60);
                    // A limit of zero fails.
                    RuleFor(e => e.MaxCycles).GreaterThanOrEqualTo(1);
                    RuleFor(e => e.SupplierId).NotEqual(Guid.Empty);
                    // Length lets null through, so NotNull is what rejects a missing message,
                    // while an empty string fails the length bound.
                    RuleFor(e => e.FlagMessage).NotNull().Length(1, 150);
                });
        }
    }
}
