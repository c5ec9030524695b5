using FluentValidation;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.Validation.Admin.CustomValidation;

namespace SyvaVan.Common.Validation.Admin
{
    public sealed class PackItemGroupValidator : AbstractValidator<PackItemGroupDTO>
    {
        public PackItemGroupValidator(IPackItemGroupDescriptionValidator packItemGroupDescriptionValidator)
        {
            RuleSet(ValidationLevel.Basic.ToString(), () =>
            {
                RuleFor(g => g.Description).NotEmpty();
            });

            // Outside the Basic rule set like the other checks that ask the server.
            RuleFor(g => g.Description).SetValidator(packItemGroupDescriptionValidator);
        }
    }
}
