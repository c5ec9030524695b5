/*
 * Caps the comment on a trolley returning from repair at 150 characters under the Basic rule set.
 */
namespace SyvaVan.Common.Validation.Despatch
{
    using FluentValidation;

    using SyvaVan.Common.TransferObjects.Despatch;

    public sealed class TrolleyRepairServiceReturnValidator : AbstractValidator<DespatchTrolleyReturnFromRepairServiceDTO>
    {
        public TrolleyRepairServiceReturnValidator()
        {
            this.RuleSet(ValidationLevel.Basic.ToString(), () =>
            {
                // A minimum of 0 lets an empty comment pass, and FluentValidation's length check
                // lets a null comment pass too.
                this.RuleFor(t => t.ReturnComment).Length(0, 150);
            });
        }
    }
}
