/*
 * Validates an autoclave trolley under the Basic rule set: the name must be 1 to 50 characters and
 * then pass the injected name validator.
 */
using FluentValidation;
using SyvaVan.Common.TransferObjects.Autoclave;
using SyvaVan.Common.Validation.Autoclave.CustomValidation;

namespace SyvaVan.Common.Validation.Autoclave {
    public sealed class AutoclaveTrolleyValidator : AbstractValidator<AutoclaveTrolleyDTO> {

        public AutoclaveTrolleyValidator(IAutoclaveTrolleyNameValidator autoclaveTrolleyNameValidator) {
            RuleSet(ValidationLevel.Basic.ToString(), () => {
                // NotEmpty also rejects whitespace-only names, which Length alone would accept.
                RuleFor(t => t.Name).NotEmpty().Length(1, 50);
                RuleFor(t => t.Name).SetValidator(autoclaveTrolleyNameValidator);
            });
        }
    }
}
