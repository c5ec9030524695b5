/*
 * Validates a procedure extra's description in the Basic rule set and through an injected
 * validator in default validation.
 */
using FluentValidation;
using SyvaVan.Common.Validation.Bookings.CustomValidation;
using SyvaVan.Common.TransferObjects.Bookings;
namespace SyvaVan.Common.Validation.Bookings {
	public sealed class ProcedureExtraValidator : AbstractValidator<ProcedureExtraFullDTO> {
		public ProcedureExtraValidator(IProcedureExtraDescriptionValidator procedureExtraDescriptionValidator) {
			RuleSet(ValidationLevel.Basic.ToString(), () => {
				// Length skips null, so only an empty or over-50-character description fails here.
				RuleFor(x => x.Description).Length(1, 50);
			});
			RuleFor(x => x.Description)
				.SetValidator(procedureExtraDescriptionValidator);
		}
	}
}
