/*
 * Checks a compliance shift DTO before it is saved, using three injected validators for the
 * database-style checks. The Basic rule set requires all four day and time fields. It checks the
 * start and end day/time pairs for uniqueness, and requires the end to come after the start when
 * both fall on the same day. The overlap check is registered outside that rule set, so it belongs
 * to FluentValidation's default rule set and does not run when only Basic is requested.
 */
namespace SyvaVan.Common.Validation.Compliance {
    using System;
    using FluentValidation;
    using FluentValidation.Results;
    using TransferObjects.Compliance;
    using SyvaVan.Common.Validation.Compliance.CustomValidation;

    /// <summary>
    /// This is designed to perform proper validation of a ComplianceShiftFullDTO.
    /// </summary>
    public sealed class ComplianceShiftValidator : AbstractValidator<ComplianceShiftFullDTO> {
        /// <summary>
        /// Initialises a new instance of the ComplianceShiftValidator class.
        /// </summary>
        /// <param name="shiftStartValidator">Validates uniqueness of shift start day/time.</param>
        /// <param name="shiftEndValidator">Validates uniqueness of shift end day/time.</param>
        /// <param name="shiftPeriodValidator">Validates that the shift day/time does not overlap any other.</param>
        public ComplianceShiftValidator(IComplianceShiftStartValidator shiftStartValidator,
                                 IComplianceShiftEndValidator shiftEndValidator,
                                 IComplianceShiftPeriodValidator shiftPeriodValidator) {
            this.RuleSet(ValidationLevel.Basic.ToString(), () => {

                this.RuleFor(x => x.StartDay).NotNull().NotEmpty();

                this.RuleFor(x => x.StartTime).NotNull().NotEmpty();

                this.RuleFor(x => x.EndDay).NotNull().NotEmpty();

                this.RuleFor(x => x.EndTime).NotNull().NotEmpty();

                // The When guard skips the uniqueness lookup until both parts of the pair are
                // present; the NotNull rules above already report a missing part.
                this.RuleFor(x => x.StartDay).SetValidator(shiftStartValidator).When(x => x.StartDay.HasValue && x.StartTime.HasValue)
                     .WithMessage("Start Day And Time Already Allocated To Another Shift");

                this.RuleFor(x => x.StartTime).SetValidator(shiftStartValidator).When(x => x.StartDay.HasValue && x.StartTime.HasValue)
                     .WithMessage("Start Day And Time Already Allocated To Another Shift");

                this.RuleFor(x => x.EndDay).SetValidator(shiftEndValidator).When(x => x.EndDay.HasValue && x.EndTime.HasValue)
                     .WithMessage("End Day And Time Already Allocated To Another Shift");

                this.RuleFor(x => x.EndTime).SetValidator(shiftEndValidator).When(x => x.EndDay.HasValue && x.EndTime.HasValue)
                     .WithMessage("End Day And Time Already Allocated To Another Shift");

                this.RuleFor(x => x.EndTime).Must(this.IsValidEndTime).WithMessage("Shift End Must Be After Shift Start When On Same Day");

            });

            // StartDay is the property the error attaches to; which fields the overlap validator
            // reads is not visible here.
            this.RuleFor(x => x.StartDay).SetValidator(shiftPeriodValidator).WithMessage("This shift overlaps one or more already in place.  Please reconfigure.");

        }

        /// <summary>
        /// Returns true while any field is missing and fails only when start and end share a day.
        /// Monday 17:00 to Monday 09:00 fails, and so do equal times. Monday 22:00 to Tuesday 06:00
        /// passes.
        /// </summary>
        private bool IsValidEndTime(ComplianceShiftFullDTO dto, TimeSpan? endTime) {
                    if (!dto.StartDay.HasValue || !dto.StartTime.HasValue || !dto.EndDay.HasValue || !dto.EndTime.HasValue) {
                        return true;
                    }
                    if (dto.StartDay == dto.EndDay && dto.StartTime >= dto.EndTime) {
                        return false;
                    }
                    return true;
                }
    }
}
