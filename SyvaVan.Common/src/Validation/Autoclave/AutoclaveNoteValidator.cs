/*
 * Validates a machine note's description with two checks: a length rule inside the Basic rule set,
 * and an injected text validator placed outside any rule set.
 */
using FluentValidation;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Validation.Autoclave
{
    public class AutoclaveNoteValidator : AbstractValidator<MachineNoteFullDTO>
    {
        public AutoclaveNoteValidator(CustomValidation.IAutoclaveNoteTextValidator autoclaveNoteTextValidator)
        {
            RuleSet(ValidationLevel.Basic.ToString(), () =>
            {
                RuleFor(a => a.Description)
                    .Length(1, 250)
                    .When(a => !string.IsNullOrEmpty(a.Description));
            });
            // Because this rule sits outside the Basic rule set, a validation run limited to Basic
            // does not apply it.
            RuleFor(a => a.Description)
                .SetValidator(autoclaveNoteTextValidator);
        }
    }
}
