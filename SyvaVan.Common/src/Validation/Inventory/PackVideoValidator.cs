using FluentValidation;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Validation.Inventory
{
    /// <summary>
    /// Validation logic for PackVideo dto.
    /// </summary>
    // Using "sealed" to prevent derivation (http://www.ndepend.com/DefaultRules/TrainingCourseInCrossPlatformCA.zip)
    public sealed class PackVideoValidator : AbstractValidator<VideoSaveDTO>
    {
        /// <summary>
        /// Declare validation logic.
        /// </summary>
        public PackVideoValidator()
        {
            // Basic validation ensures that there are no NULLs and that array lengths are correct.
            RuleSet(ValidationLevel.Basic.ToString(), () =>
            {
                // With a Name set, Title stays optional but may not exceed 50 characters.
                RuleFor(w => w.Title)
                   .Length(0, 50)
                   .When(x => !string.IsNullOrEmpty(x.Name));

                // An external URL makes Title mandatory; both Title rules can report on the same
                // value.
                RuleFor(w => w.Title)
                    .NotNull().WithMessage("Title is required, if external URL")
                    .Length(1, 50).WithMessage("Title is required, if external URL")
                    .When(x => !string.IsNullOrEmpty(x.ExternalUrl));

                RuleFor(x => x.Note)
                    .Length(0, 250);
            });
        }
    }
}
