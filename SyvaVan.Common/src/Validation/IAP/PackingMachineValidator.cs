/*
 * Checks a packing machine's name under the "Basic" rule set by pairing a fixed length rule with a
 * name check that the caller passes to the constructor.
 */
using FluentValidation;
using System.Linq.Expressions;
using SyvaVan.Common.TransferObjects.IAP;
using SyvaVan.Common.Validation.IAP.CustomValidation;

namespace SyvaVan.Common.Validation.IAP
{
    public sealed class PackingMachineValidator : AbstractValidator<PackingMachineFullDTO>
    {
        public PackingMachineValidator(IPackingMachineNameValidator packingMachineNameValidator)
        {
            RuleSet(ValidationLevel.Basic.ToString(), () =>
            {
                RuleFor(a => a.Name).NotEmpty().Length(1, 50);

                // This is a separate rule, so the injected check still runs when the length rule
                // above fails.
                RuleFor(a => a.Name).SetValidator(packingMachineNameValidator);
            });
        }
    }
}
