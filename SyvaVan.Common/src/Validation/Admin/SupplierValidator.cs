/*
 * Checks a supplier the same way: Name must be non-empty under the Basic rule set. Outside that
 * set, the injected supplier name validator and a fresh ContactValidator check Name and Contact.
 */
using FluentValidation;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.Validation.Admin.CustomValidation;
using SyvaVan.Common.Validation.Core;

namespace SyvaVan.Common.Validation.Admin
{
    public sealed class SupplierValidator : AbstractValidator<SupplierFullDTO>
    {
        public SupplierValidator(ISupplierNameValidator supplierNameValidator)
        {
            RuleSet(ValidationLevel.Basic.ToString(),
                () =>
                {
                    RuleFor(t => t.Name)
                        .NotEmpty();
                });

            // Rules outside RuleSet join the default set, which a validation that asks only for
            // Basic does not run.
            RuleFor(t => t.Name)
                .SetValidator(supplierNameValidator);

            RuleFor(t => t.Contact)
                .SetValidator(new ContactValidator());
        }
    }
}
