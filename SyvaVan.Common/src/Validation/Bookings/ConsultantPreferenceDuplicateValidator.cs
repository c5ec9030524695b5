namespace SyvaVan.Common.Validation.Bookings {
    using FluentValidation;
    using TransferObjects.Bookings;
    using CustomValidation;

    /// <summary>
    /// Validate that consultant preferences are valid for booking
    /// </summary>
    public sealed class ConsultantPreferenceDuplicateValidator : AbstractValidator<ConsultantPreferenceDuplicateDTO> {
        /// <summary>
        /// Creates a new instance of the ConsultantPreferenceDuplicateValidator class.
        /// </summary>
        /// <param name="cpdv">The consultant preference duplicate validator.</param>
        public ConsultantPreferenceDuplicateValidator(IConsultantPreferenceDuplicateValidator cpdv) {
            // This runs only when the Basic rule set is requested.
            this.RuleSet(ValidationLevel.Basic.ToString(), () => {
                // The duplicate check is attached to the source preference id, so any error is
                // reported against that property.
                this.RuleFor(b => b.SourceConsultantPreferenceId).SetValidator(cpdv);
            });
        }
    }
}
