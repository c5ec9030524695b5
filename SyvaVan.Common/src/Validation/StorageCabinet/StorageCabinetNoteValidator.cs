/*
 * Checks a note's description twice: a length check inside Basic, and an injected text validator
 * in the default rule set, which runs when no rule set is named.
 */
using FluentValidation;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.Validation.StorageCabinet.CustomValidation;

namespace SyvaVan.Common.Validation.StorageCabinet
{
    public class StorageCabinetNoteValidator : AbstractValidator<MachineNoteFullDTO>
    {
        public StorageCabinetNoteValidator(IStorageCabinetNoteTextValidator storageCabinetNoteTextValidator)
        {        
            RuleSet(ValidationLevel.Basic.ToString(),
                    () =>
                    {
                        
                                // Null or empty descriptions skip this check, so Basic accepts a
                                // blank note; otherwise 1 to 250 characters.
                                RuleFor(a => a.Description)
                                    .Length(1, 250)
                                    .When(a => !string.IsNullOrEmpty(a.Description));

                        
                    });

            RuleFor(a => a.Description)
                .SetValidator(storageCabinetNoteTextValidator);
        }

    }
}
