/*
 * Defines only Basic-level checks for a workstation DTO, so validating without that rule set
 * applies no rules here.
 */
using FluentValidation;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Validation.Core
{
    public sealed class WorkstationValidator : AbstractValidator<WorkstationFullDTO>
    {
        public WorkstationValidator()
        {
            RuleSet(ValidationLevel.Basic.ToString(), () =>
            {
                // Basic Rules
                RuleFor(w => w.SLATarget)
                    .InclusiveBetween(0, 100)
                    .When(w => w.SLATarget.HasValue);

                // A timeline of 0 fails with the message below; a null timeline skips the check.
                RuleFor(w => w.SLATimeline)
                    .GreaterThan(0)
                    .WithMessage("Display timeline minimum is 1 hour")
                    .When(w => w.SLATimeline.HasValue);

                RuleFor(w => w.Nickname)
                    .Length(0, 100);
            });
        }
    }
}
