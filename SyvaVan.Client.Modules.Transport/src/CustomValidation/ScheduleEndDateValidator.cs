using System;
using System.ComponentModel.Composition;
using FluentValidation.Validators;
using SyvaVan.Common.TransferObjects.Logistics;
using SyvaVan.Common.Validation.Transport.CustomValidation;

namespace SyvaVan.Client.Modules.Transport.CustomValidation
{
    /// <summary>
    /// Custom validator for Schedule end date
    /// </summary>
    [Export(typeof(IScheduleEndDateValidator))]
    public sealed class ScheduleEndDateValidator : PropertyValidator, IScheduleEndDateValidator
    {
        /// <summary>
        /// Initialise default validator defaults for error display in the UI
        /// </summary>
        [ImportingConstructor]
        public ScheduleEndDateValidator()
            : base("End date must be greater than start date and time")
        {
        }

        /// <summary>
        /// Implementation of IsValid
        /// </summary>
        /// <param name="context">Property validation context</param>
        /// <returns>Returns true if the end date and time is greater than the start date</returns>
        protected override bool IsValid(PropertyValidatorContext context)
        {
            // Only a ScheduleDTO validation context is checked; any other parent context passes.
            var parentContext = context.ParentContext as FluentValidation.ValidationContext<ScheduleDTO>;

            if (parentContext != null)
            {
                var schedule = parentContext.InstanceToValidate;

                // Without both a start and an end date there is nothing to compare, so the rule
                // passes.
                if (schedule != null && schedule.StartDate.HasValue && schedule.EndDate.HasValue)
                {
                    if (schedule.StartTime.HasValue)
                    {
                        // Seconds are zero here, unlike the start validator's 59, so an end equal
                        // to the start minute is allowed. A start of 10:30 accepts an end of
                        // 10:30:00 or later.
                        var startDateTime = new DateTime(
                            schedule.StartDate.Value.Year,
                            schedule.StartDate.Value.Month,
                            schedule.StartDate.Value.Day,
                            schedule.StartTime.Value.Hour,
                            schedule.StartTime.Value.Minute,
                            0);

                        // Any time part of EndDate takes part in the comparison, so an end date at
                        // midnight on the start day fails when a start time is set.
                        return schedule.EndDate.Value >= startDateTime;
                    }

                    // With no start time, both values are compared as stored, including any time
                    // parts they hold.
                    return schedule.EndDate.Value >= schedule.StartDate.Value;
                }
            }

            return true;
        }
    }
}
