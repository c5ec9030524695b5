/*
 * Checks a machine note. Basic limits the description length, and the injected text validator runs
 * under the default rule set.
 */
using FluentValidation;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.Validation.Washer.CustomValidation;

namespace SyvaVan.Common.Validation.Washer
{
    public sealed class WasherNoteValidator :
        AbstractValidator<MachineNoteFullDTO>
    {
        public WasherNoteValidator(IWasherNoteTextValidator washerNoteTextValidator)
        {
            RuleSet(
                ValidationLevel.Basic.ToString(),
                () =>
                {
                    // Unlike the failure-note validator, this has no emptiness guard, so an empty
                    // description fails Basic.
                    RuleFor(w => w.Description)
                        .Length(
                            1,
                            250);
                });

            //pass it off to the custom for more complex validation
            RuleFor(w => w.Description).SetValidator(washerNoteTextValidator);
        }
    }
}
