using FluentValidation;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Validation.Inventory
{
    /// <summary>
    /// Validation logic for PackExternalDecon dto.
    /// </summary>
    // Using "sealed" to prevent derivation (http://www.ndepend.com/DefaultRules/TrainingCourseInCrossPlatformCA.zip)
    public sealed class PackExternalDeconValidator : AbstractValidator<PackExternalDeconDTO>
    {
        /// <summary>
        /// Declare validation logic.
        /// </summary>
        public PackExternalDeconValidator()
        {
            // Basic validation ensures that there are no NULLs and that array lengths are correct.
            RuleSet(ValidationLevel.Basic.ToString(), () =>
            {

                // Only presence is checked; any non-null Id passes.
                RuleFor(p => p.Id)
                    .NotNull();

                // Zero length is allowed, so the comment is optional but capped at 250 characters.
                RuleFor(p => p.SendComment)
                    .Length(0, 250);

                RuleFor(p => p.ReturnComment)
                    .Length(0, 250);

                // The certificate answer must be given only on return from external
                // decontamination; when sending out it may stay null.
                RuleFor(p => p.IsDeconCertPresent)
                    .NotNull()
                    .When(p => p.IsReturnFromExternalDecon);
            });

           
        }
    }
}
