/*
 * Validates a theatre item group: Basic rules require a non-blank description of at most 50
 * characters, and an injected name validator checks that description in the default rule set.
 */
namespace SyvaVan.Common.Validation.Admin
{
    using FluentValidation;
    using SyvaVan.Common.TransferObjects.Admin;
    using SyvaVan.Common.Validation.Admin.CustomValidation;

    public sealed class TheatreItemGroupValidator : AbstractValidator<TheatreItemGroupDTO>
    {
        public TheatreItemGroupValidator(ITheatreItemGroupNameValidator theatreItemGroupNameValidator)
        {
            RuleSet(ValidationLevel.Basic.ToString(), () =>
            {
                RuleFor(l => l.Description).NotEmpty().Length(1, 50);
            });

            RuleFor(t => t.Description).SetValidator(theatreItemGroupNameValidator);
        }
    }
}
