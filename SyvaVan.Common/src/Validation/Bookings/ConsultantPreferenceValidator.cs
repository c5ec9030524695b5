/*
 * Validates a consultant preference: the Basic rule set requires a hospital, while the injected
 * variant and hospital validators are attached outside any rule set.
 */
using FluentValidation;
using SyvaVan.Common.Validation.Bookings.CustomValidation;
using SyvaVan.Common.TransferObjects.Bookings;
namespace SyvaVan.Common.Validation.Bookings {
	public sealed class ConsultantPreferenceValidator : AbstractValidator<ConsultantPreferenceFullDTO> {
		public ConsultantPreferenceValidator(IConsultantPreferenceVariantValidator consultantPreferenceVariantValidator, IConsultantPreferenceHospitalValidator consultantPreferenceHospitalValidator) {
			RuleSet(ValidationLevel.Basic.ToString(), () => {
				RuleFor(x => x.Hospital).NotNull().WithMessage("Hospital Must Be Selected");
			});

			// Rules outside a rule set run in default validation, not when only Basic is
			// requested.
			RuleFor(x => x.Variant)
				.SetValidator(consultantPreferenceVariantValidator);

			RuleFor(x => x.Hospital)
				.SetValidator(consultantPreferenceHospitalValidator);
		}
	}
}
