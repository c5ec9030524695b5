/*
 * Validates a manually entered appointment in the Basic rule set: required selections, a start
 * date not in the past, positive duration, and an injected reference check.
 */
using System;
using FluentValidation;
using SyvaVan.Common.Validation.Bookings.CustomValidation;
using SyvaVan.Common.TransferObjects.Bookings;
namespace SyvaVan.Common.Validation.Bookings {
	public sealed class ManualAppointmentValidator : AbstractValidator<ManualAppointmentFullDTO> {
		public ManualAppointmentValidator(IManualAppointmentReferenceValidator manualAppointmentReferenceValidator) {
			RuleSet(ValidationLevel.Basic.ToString(), () => {
				// NotEmpty rejects null and the type's default value as well as empty ones.
				RuleFor(ma => ma.HospitalId).NotEmpty().WithMessage("Hospital Must Be Selected");
				RuleFor(ma => ma.ConsultantId).NotEmpty().WithMessage("Consultant Must Be Selected");
				RuleFor(ma => ma.ProcedureId).NotEmpty().WithMessage("Procedure Must Be Selected");
				RuleFor(ma => ma.ConsultantPreferenceId).NotNull();
				RuleFor(ma => ma.AppointmentStartDate).NotNull();
				// Skipped when the date matches the original, so an existing past date left
				// unchanged still passes; e.g. original yesterday, unchanged, passes.
				RuleFor(ma => ma.AppointmentStartDate).GreaterThanOrEqualTo(ma => DateTime.Today).WithMessage("Appointment Date Must Be Equal To Or Greater Than Today").When(ma => ma.AppointmentStartDate.HasValue && ma.AppointmentStartDate != ma.OriginalAppointmentStartDate);
				RuleFor(ma => ma.AppointmentStartTime).NotNull();
				RuleFor(ma => ma.AppointmentDuration).GreaterThan(0);
				RuleFor(ma => ma.AppointmentReference).SetValidator(manualAppointmentReferenceValidator);
			});
		}
	}
}
