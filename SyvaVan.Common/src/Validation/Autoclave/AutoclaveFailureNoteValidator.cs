/*
 * Checks a machine note's description: the Basic rule set limits a non-empty description to 250
 * characters, and a separately injected text validator also checks it.
 */
using FluentValidation;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.Validation.Autoclave.CustomValidation;

namespace SyvaVan.Common.Validation.Autoclave 
{
    public sealed class AutoclaveFailureNoteValidator : AbstractValidator<MachineNoteFullDTO> 
    {
        public AutoclaveFailureNoteValidator(IAutoclaveFailureNoteTextValidator autoclaveFailureNoteTextValidator) 
        {
            RuleSet(ValidationLevel.Basic.ToString(), () =>
            {
                RuleFor(w => w.Description).Length(1, 250).When(w => !string.IsNullOrEmpty(w.Description));
            });

            // Declared outside the rule set, so it runs in default validation rather than with
            // Basic.
            RuleFor(w => w.Description).SetValidator(autoclaveFailureNoteTextValidator);
        }
    }
}
