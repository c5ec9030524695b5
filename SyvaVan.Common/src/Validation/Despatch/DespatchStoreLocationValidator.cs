/*
 * Checks a despatch store location's description, and only when the rule set named after
 * ValidationLevel.Basic is run.
 */
namespace SyvaVan.Common.Validation.Despatch
{
    using FluentValidation;

    using SyvaVan.Common.TransferObjects.Despatch;
    using SyvaVan.Common.Validation.Despatch.CustomValidation;

    public sealed class DespatchStoreLocationValidator : AbstractValidator<DespatchStoreLocationDTO>
    {
        public DespatchStoreLocationValidator(IDespatchStoreLocationDescriptionValidator despatchStoreLocationDescriptionValidator)
        {
            this.RuleSet(ValidationLevel.Basic.ToString(), () =>
            {
                // The description must be present and 1 to 50 characters long, and is then also
                // passed to the injected description validator.
                this.RuleFor(x => x.Description)
                    .NotNull()
                    .Length(1, 50)
                    .SetValidator(despatchStoreLocationDescriptionValidator);
            });
        }
    }
}
