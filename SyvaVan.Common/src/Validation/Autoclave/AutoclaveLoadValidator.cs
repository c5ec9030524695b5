/*
 * Validates autoclave load transfer objects. The Basic rule set checks note length and, when cycle
 * changes are allowed, the cycle floor; the unnamed rule checks the floor when they are not, and
 * ForceUpdateHESSDACycle skips both.
 */
using FluentValidation;
using SyvaVan.Common.TransferObjects.Autoclave;

namespace SyvaVan.Common.Validation.Autoclave
{
    public sealed class AutoclaveLoadValidator : AbstractValidator<AutoclaveLoadDTO>
    {
        public AutoclaveLoadValidator()
        {
            RuleSet(ValidationLevel.Basic.ToString(), () =>
            {
                RuleFor(a => a.NoteText).Length(1, 250).When(a => !string.IsNullOrEmpty(a.NoteText), ApplyConditionTo.AllValidators);
                
                RuleFor(a => a.CycleNo)
                    .GreaterThanOrEqualTo(a => a.MinimumCycleNo)
                    .When(a => !a.ForceUpdateHESSDACycle && a.IsCycleChangeAllowed, ApplyConditionTo.AllValidators);
            });

            // Default rule set; CycleNo 5 against MinimumCycleNo 6 fails.
            RuleFor(a => a.CycleNo)
                .GreaterThanOrEqualTo(a => a.MinimumCycleNo)
                .When(a => !a.ForceUpdateHESSDACycle && !a.IsCycleChangeAllowed, ApplyConditionTo.AllValidators);
        }
    }
}
