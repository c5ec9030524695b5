/*
 * Validates a machine cycle note under the Basic rule set, checking either its free-text
 * description or its chosen note id.
 */
namespace SyvaVan.Common.Validation.Admin
{
    using FluentValidation;
    using SyvaVan.Common.TransferObjects.Admin;

    public sealed class AdditionalMachineNoteValidator : AbstractValidator<MachineCycleNotesHistoryDTO>
    {
        public AdditionalMachineNoteValidator()
        {
            RuleSet(ValidationLevel.Basic.ToString(), () =>
            {
                // For one-time notes the description length must be 1 to 250 characters; other
                // notes need an id instead.
                RuleFor(w => w.AdditionalNoteDescription).Length(1, 250).When(w => w.IsOneTimeNote);
                RuleFor(w => w.AdditionalNoteId).NotNull().When(w => !w.IsOneTimeNote);
            });
        }
    }
}
