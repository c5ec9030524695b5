/*
 * Validates a transport schedule using only default rules, with no rule set. A route is always
 * required. When Id is Guid.Empty, the start date and start time go through one injected
 * validator. The end date is checked only when both the start and end dates have values.
 */
#region

using System;
using FluentValidation;
using SyvaVan.Common.TransferObjects.Logistics;
using SyvaVan.Common.Validation.Transport;
using SyvaVan.Common.Validation.Transport.CustomValidation;

#endregion

namespace SyvaVan.Common.Validation.Transport
{
    public sealed class ScheduleValidator : AbstractValidator<ScheduleDTO>
    {
        #region Constructor

        public ScheduleValidator(IScheduleEndDateValidator scheduleEndDateValidator,
                                 IScheduleStartDateTimeValidator scheduleStartDateTimeValidator)
        {
            RuleFor(s => s.RouteId).NotNull().WithMessage("You must select a route");

            When(s => s.Id == Guid.Empty, () =>
                                          {
                                              RuleFor(s => s.StartDate).SetValidator(scheduleStartDateTimeValidator);
                                              // One validator instance serves both StartDate and
                                              // StartTime, and each property is checked as its own
                                              // rule.
                                              RuleFor(s => s.StartTime).SetValidator(scheduleStartDateTimeValidator);
                                          });

            When(s => s.EndDate.HasValue && s.StartDate.HasValue, () => RuleFor(s => s.EndDate)
                                                                        .SetValidator(scheduleEndDateValidator));


        }

        #endregion
    }
}
