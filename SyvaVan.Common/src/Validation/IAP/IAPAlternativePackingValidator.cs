/*
 * Checks an alternative packing entry: length limits and a conditional machine check run under the
 * Basic rule set, while the packing result check sits outside it.
 */
namespace SyvaVan.Common.Validation.IAP
{
    using FluentValidation;

    using SyvaVan.Common.TransferObjects.IAP;

    public sealed class IAPAlternativePackingValidator : AbstractValidator<IAPAlternativePackingDTO>
    {
        public IAPAlternativePackingValidator()
        {
            this.RuleSet(ValidationLevel.Basic.ToString(), () =>
            {
                this.RuleFor(w => w.PackingReference).Length(0, 50);
                this.RuleFor(w => w.Comment).Length(0, 100);
                this.RuleFor(w => w.MachineId).NotNull().When(w => w.IsMachineRequired).WithMessage("Machine must be selected");
            });

            // This rule belongs to no rule set, so it runs when no rule set is named and is
            // skipped when only Basic is requested.
            this.RuleFor(w => w.PackingResult).NotNull().WithMessage("Packing Result must be selected");
        }
    }
}
