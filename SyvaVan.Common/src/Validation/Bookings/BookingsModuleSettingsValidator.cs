/*
 * Validates bookings module settings in the Basic rule set by comparing two site settings and
 * passing each procedure lead time to its own validator.
 */
using System.Linq;
using FluentValidation;
using SyvaVan.Common.TransferObjects.Bookings;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.Enums;
namespace SyvaVan.Common.Validation.Bookings {
	public sealed class BookingsModuleSettingsValidator : AbstractValidator<BookingsModuleSettingsDTO> {
		public BookingsModuleSettingsValidator() {
			RuleSet(ValidationLevel.Basic.ToString(), () => {
				RuleFor(s => s.SiteSettings).Must(DefaultLeadTimeValidation).WithMessage("Default Compressed Lead Time Must Be Less Or Equal To Default Lead Time");
				RuleForEach(b => b.ProcedureLeadTimes).SetValidator(new ProcedureLeadTimeValidator());
			});
		}

		private bool DefaultLeadTimeValidation(SiteSettingsUpdateDTO siteSettings) {
			// Finds the first setting for each reference code; a missing setting or one without a
			// number passes, so only two set values are compared.
			SettingDTO defaultLeadTime = siteSettings.Settings.FirstOrDefault(s => s.SettingDefinition.ReferenceCode == SettingEnum.BookingDefaultLeadTime);
			SettingDTO defaultCompressedTime = siteSettings.Settings.FirstOrDefault(s => s.SettingDefinition.ReferenceCode == SettingEnum.BookingDefaultCompressedLeadTime);

			if (defaultLeadTime != null && defaultLeadTime.NumberValue.HasValue && defaultCompressedTime != null && defaultCompressedTime.NumberValue.HasValue) {
				// Equal values pass; e.g. lead time 5 with compressed 7 fails, while 7 with 5
				// passes.
				if (defaultLeadTime.NumberValue.Value < defaultCompressedTime.NumberValue.Value) {
					return false;
				}
			}

			return true;
		}
	}
}
