/*
 * Validates a repair service location transfer object. An empty-name check is grouped under the
 * rule set named after the Basic validation level. The injected name validator and a new
 * ContactValidator check Name and Contact as default rules.
 */
using FluentValidation;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.Validation.Admin.CustomValidation;
using SyvaVan.Common.Validation.Core;

namespace SyvaVan.Common.Validation.Admin
{
    public sealed class RepairServiceLocationValidator : AbstractValidator<RepairServiceLocationFullDTO>
    {
        public RepairServiceLocationValidator(IRepairServiceLocationNameValidator repairServiceLocationNameValidator)
        {
            // FluentValidation runs a named rule set only when a caller requests it, so a plain
            // Validate call skips this NotEmpty check.
            RuleSet(ValidationLevel.Basic.ToString(),
                () =>
                {
                    RuleFor(t => t.Name)
                        .NotEmpty();
                });

            RuleFor(t => t.Name)
                .SetValidator(repairServiceLocationNameValidator);

            RuleFor(t => t.Contact)
                .SetValidator(new ContactValidator());
        }
    }
}
