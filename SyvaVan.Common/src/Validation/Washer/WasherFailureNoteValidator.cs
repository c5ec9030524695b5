/*
 * Checks a machine failure note. Basic limits a non-empty description to 250 characters. The
 * injected text validator runs outside any rule set, under the default rule set.
 */
using FluentValidation;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.Validation.Washer.CustomValidation;

namespace SyvaVan.Common.Validation.Washer
{
    public sealed class WasherFailureNoteValidator :
        AbstractValidator<MachineNoteFullDTO>
    {
        public WasherFailureNoteValidator(IWasherFailureNoteTextValidator washerFailureNoteTextValidator)
        {
            RuleSet(
                ValidationLevel.Basic.ToString(),
                () =>
                {
                    // The guard lets a null or empty description pass Basic. The default-rule-set
                    // text validator still sees it.
                    When(
                        w => !string.IsNullOrEmpty(w.Description), 
                        () => RuleFor(w => w.Description).Length(
                            1,
                            250));
                });

            //pass it off to the custom for more complex validation
            RuleFor(w => w.Description).SetValidator(washerFailureNoteTextValidator);
        }
    }
}
