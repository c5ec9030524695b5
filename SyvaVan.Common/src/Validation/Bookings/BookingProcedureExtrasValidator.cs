/*
 * Checks a booking procedure extra, failing when its declaration is null, empty or default.
 */
using FluentValidation;
using SyvaVan.Common.TransferObjects.Bookings;
namespace SyvaVan.Common.Validation.Bookings {
	public sealed class BookingProcedureExtrasValidator : AbstractValidator<BookingProcedureExtraFullDTO> {
		public BookingProcedureExtrasValidator() {
			// Runs only when callers request the Basic rule set by its enum name.
			RuleSet(ValidationLevel.Basic.ToString(), () => {
				RuleFor(x => x.ProcedureExtraDeclaration).NotEmpty().WithMessage("Declaration must be confirmed before save allowed");
			});
		}
	}
}
