/*
 * Validates a trolley, chiefly its description, using four injected checks for description format,
 * description length, uniqueness within a site and alternative code. Every rule sits inside the
 * Basic rule set, so none of them runs unless Basic is selected.
 */
using FluentValidation;
using SyvaVan.Common.TransferObjects.Despatch;
using SyvaVan.Common.Validation.Despatch.CustomValidation;

namespace SyvaVan.Common.Validation.Despatch
{
    public sealed class TrolleyValidator : AbstractValidator<TrolleyFullDTO>
    {
        public TrolleyValidator(
            ITrolleyDescriptionValidator trolleyDescriptionValidator,
            ITrolleyAlternativeCodeValidator trolleyAlternativeCodeValidator,
            ITrolleyDescriptionLengthValidator trolleyDescriptionLengthValidator,
            ITrolleyUniqueDisplayNameValidator trolleyUniqueDisplayNameValidator
        )
        {
            RuleSet(ValidationLevel.Basic.ToString(), () =>
            {
                RuleFor(t => t.Description)
					.NotEmpty();

                // The length check is skipped for empty text, which the NotEmpty rule above
                // already reports.
                RuleFor(t => t.Description)
                    .SetValidator(trolleyDescriptionLengthValidator)
                    .When(t => !string.IsNullOrEmpty(t.Description));

                RuleFor(t => t.Description)
                    .SetValidator(trolleyDescriptionValidator);

                RuleFor(t => t.IsTransferPointPreSet)
                    .NotNull();

				// A transfer point is required only when IsTransferPointPreSet is true; otherwise
				// a null TransferPointId passes.
				RuleFor(t => t.TransferPointId)
                    .NotNull()
                    .When(t => t.IsTransferPointPreSet)
                    .WithMessage("Primary Transfer Point Must Be Selected");

                RuleFor(t => t.AltCode).Length(0, 50); // alt code can be empty

                // Uniqueness is checked only when the owner site has changed, for example from
                // site 1 to site 2; a trolley that stays on its site skips this check.
                RuleFor(t => t.Description)
                    .SetValidator(trolleyUniqueDisplayNameValidator)
                    .When(t => t.OwnerSiteId != t.OriginalOwnerSiteId)
                    .WithMessage("Trolley with the same description was found within the new site, descriptions must be unique");

                RuleFor(t => t.AltCode)
                    .SetValidator(trolleyAlternativeCodeValidator)
                    .When(t => !string.IsNullOrEmpty(t.AltCode));
            });
        }
    }
}
