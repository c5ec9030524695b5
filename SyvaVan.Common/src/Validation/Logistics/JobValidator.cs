/*
 * Checks a routing job: the duration applies to every job, while a transfer point and an ETA are
 * required only for stop jobs. These rules sit outside the Basic ruleset, so they run as part of
 * the default rules.
 */
using FluentValidation;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Logistics;

namespace SyvaVan.Common.Validation.Logistics
{
    public sealed class JobValidator : AbstractValidator<RouteJobDTO>
    {
        public JobValidator()
        {
            RuleSet(ValidationLevel.Basic.ToString(), () =>
            {
            });

            // The When condition covers both NotNull and NotEmpty, so jobs that are not stops skip
            // the check entirely.
            RuleFor(x => x.TransferPointId).NotNull().NotEmpty().When(x => x.JobType == JobTypeEnum.Stop);

            RuleFor(x => x.DurationInMins)
            .InclusiveBetween(1, 1440).WithMessage("Duration Must Be Between 1 Minute and 1 Day (1440 minutes)");

            RuleFor(x => x.ETAInMins)
                 .InclusiveBetween(1, 1440).WithMessage("Time To Stop Must Be Between 1 Minute and 1 Day (1440 minutes)")
                 .When(x => x.JobType == JobTypeEnum.Stop);
        }
    }
}
