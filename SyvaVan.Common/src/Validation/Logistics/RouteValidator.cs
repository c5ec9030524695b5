/*
 * Checks a route transfer object. The Basic rule set bounds its description and three durations,
 * and each entry in Jobs is passed to JobValidator.
 */
using FluentValidation;

using SyvaVan.Common.TransferObjects.Logistics;

namespace SyvaVan.Common.Validation.Logistics
{
	/// <summary>
	/// This class validates the Route data
	/// </summary>
	public sealed class RouteValidator : AbstractValidator<RouteFullDTO>
	{
		public RouteValidator()
		{
			
			RuleSet(ValidationLevel.Basic.ToString(), () =>
			{
				RuleFor(x => x.Description).Length(1, 100);
				// Durations are in minutes, and 1440 is 24 × 60, so 0 fails and 1440 passes.
				RuleFor(x=>x.StartDuration).InclusiveBetween(1,1440).WithMessage("Start Time Must Be Between 1 Minute and 1 Day (1440 minutes)");
				RuleFor(x=>x.ReturnDuration).InclusiveBetween(1,1440).WithMessage("Return Time Must Be Between 1 Minute and 1 Day (1440 minutes)");
				RuleFor(x=>x.EndDuration).InclusiveBetween(1,1440).WithMessage("End Time Must Be Between 1 Minute and 1 Day (1440 minutes)");
			});
			
			// This rule sits outside the Basic rule set, so it belongs to the default rules and is
			// skipped when only Basic is requested.
			RuleForEach(p => p.Jobs).SetValidator(new JobValidator());
		}
	}
}
