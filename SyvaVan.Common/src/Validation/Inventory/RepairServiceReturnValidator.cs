/*
 * Checks a pack returning from repair service under the Basic rule set, where the return comment
 * may be empty but no longer than 150 characters.
 */
using FluentValidation;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Validation.Inventory.CustomValidation;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.Validation.Inventory
{
    public sealed class RepairServiceReturnValidator : AbstractValidator<PackReturnFromRepairServiceDTO>
    {
        public RepairServiceReturnValidator()
        {
            RuleSet(ValidationLevel.Basic.ToString(), () =>
                {
                    RuleFor(t => t.ReturnComment).Length(0, 150);
                }
            );
        }
    }
}
