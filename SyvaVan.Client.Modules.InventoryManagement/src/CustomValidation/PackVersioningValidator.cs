/*
 * Defines the rules for a pack version change inside the rule set named after
 * ValidationLevel.Standard, so they run only when a caller asks for that rule set. The requester
 * and the implementer must be non-empty and at most 50 characters long, and the reason at most
 * 250.
 */
using FluentValidation;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Validation;

namespace SyvaVan.Client.Modules.InventoryManagement.CustomValidation
{
    public sealed class PackVersioningValidator : AbstractValidator<PackFullDTO>
    {
        public PackVersioningValidator()
        {
            RuleSet(ValidationLevel.Standard.ToString(),
                () =>
                {
                    RuleFor(p => p.ChangeRequestedBy)
                        .NotEmpty().Length(0, 50);
                    RuleFor(p => p.ChangeImplementedBy)
                        .NotEmpty().Length(0, 50);
                    RuleFor(p => p.ChangeReason)
                        .NotEmpty().Length(0, 250);
                });

        }
    }
}
