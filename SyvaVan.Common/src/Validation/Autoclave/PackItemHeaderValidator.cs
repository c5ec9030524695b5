/*
 * Checks a lookup entry's description under the Basic rule set only: a null or empty description
 * passes, and any other text must be at most 250 characters long.
 */
using FluentValidation;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Validation.Autoclave
{
    public sealed class PackItemHeaderValidator : AbstractValidator<LookupFullDTO>
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public PackItemHeaderValidator()
        {
            RuleSet(ValidationLevel.Basic.ToString(), () =>
            {
                RuleFor(w => w.Description)
                    .Length(1, 250)
                    .When(w => !string.IsNullOrEmpty(w.Description));
            });
        }
    }
}
