/*
 * Checks a washer cart. The Basic rule set requires a name of 1 to 50 characters and then hands
 * the name to the injected name validator. The site check sits outside any rule set, so it runs
 * under the default rule set.
 */
using FluentValidation;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Washer;
using SyvaVan.Common.Validation.Washer.CustomValidation;

namespace SyvaVan.Common.Validation.Washer
{
    public sealed class WasherCartValidator :
        AbstractValidator<WasherCartFullDTO>
    {
        public WasherCartValidator(
            IWasherCartNameValidator washerCartNameValidator)
        {
            RuleSet(
                ValidationLevel.Basic.ToString(),
                () =>
                {
                    RuleFor(w => w.Name)
                        .NotEmpty()
                        .Length(
                            1,
                            50);

                    // This runs only inside Basic, after the length rules on the same property.
                    RuleFor(w => w.Name).SetValidator(washerCartNameValidator);
                });

            // The condition already means SiteValidations is empty. So whenever additional load
            // validation is on and neither list has entries, this rule fails with the message. One
            // pack rating alone is enough to pass.
            RuleFor(w => w.SiteValidations)
                .NotNull()
                .NotEmpty()
                .When(
                    w => w.EnableAdditionalLoadValidation == true &&
                         ((w.PackRatingValidations == null || w.PackRatingValidations.Count == 0) &&
                          (w.SiteValidations == null || w.SiteValidations.Count == 0))
                )
                .WithMessage("At least one Rating or Site Location must be selected");
        }
    }
}
