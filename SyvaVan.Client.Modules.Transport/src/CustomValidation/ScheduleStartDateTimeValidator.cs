using System;
using System.ComponentModel.Composition;
using FluentValidation.Validators;
using SyvaVan.Common.TransferObjects.Logistics;
using SyvaVan.Common.Validation.Transport.CustomValidation;

namespace SyvaVan.Client.Modules.Transport.CustomValidation
{
    /// <summary>
    /// Custom validator for Schedule start date and time to ensure they are in the future
    /// </summary>
    [Export(typeof(IScheduleStartDateTimeValidator))]
    public sealed class ScheduleStartDateTimeValidator : PropertyValidator, IScheduleStartDateTimeValidator
    {
        /// <summary>
        /// Initialise default validator defaults for error display in the UI
        /// </summary>
        [ImportingConstructor]
        public ScheduleStartDateTimeValidator()
            : base("Start date and time must be now or in the future")
        {
        }

        /// <summary>
        /// Implementation of IsValid
        /// </summary>
        /// <param name="context">Property validation context</param>
        /// <returns>Returns true if the start date and time is now or in the future</returns>
        protected override bool IsValid(PropertyValidatorContext context)
        {
            // The cast yields null when the validator runs against anything other than a
            // ScheduleDTO context, and that case passes.
            var parentContext = context.ParentContext as FluentValidation.ValidationContext<ScheduleDTO>;

            if (parentContext != null)
            {
                var schedule = parentContext.InstanceToValidate;

                if (schedule != null && schedule.StartDate.HasValue && schedule.StartTime.HasValue)
                {
                    // Seconds are set to 59, so a start in the current minute still counts as now.
                    // At 10:30:20 a start of 10:30 compares as 10:30:59 and passes, while 10:29
                    // fails.
                    return new DateTime(
                        schedule.StartDate.Value.Year,
                        schedule.StartDate.Value.Month,
                        schedule.StartDate.Value.Day,
                        schedule.StartTime.Value.Hour,
                        schedule.StartTime.Value.Minute,
                        59) >= DateTime.Now;
                }
            }

            // A missing date or time is not rejected here and is left to other rules.
            return true;
        }
    }
}
