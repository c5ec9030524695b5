/*
 * Validates a note lookup entry with a Basic-level length check plus an injected text validator on
 * the description.
 */
namespace SyvaVan.Common.Validation.Admin
{
    using FluentValidation;
    using SyvaVan.Common.TransferObjects.Admin;
    using SyvaVan.Common.Validation.Admin.CustomValidation;

    public sealed class NoteValidator : AbstractValidator<LookupFullDTO>
    {
        public NoteValidator(INoteTextValidator NoteTextValidator)
        {
            RuleSet(ValidationLevel.Basic.ToString(), () =>
            {
                // Null or empty descriptions skip this check, so a blank note passes here.
                RuleFor(w => w.Description).Length(1, 250).When(w => !string.IsNullOrEmpty(w.Description));
            });

            RuleFor(w => w.Description).SetValidator(NoteTextValidator);
        }
    }
}
