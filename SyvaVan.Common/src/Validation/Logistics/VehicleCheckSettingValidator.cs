/*
 * Validates a vehicle check setting, with all rules in the Basic rule set: Order must be at least
 * 1 and Description 1 to 100 characters.
 */
using FluentValidation;

using SyvaVan.Common.TransferObjects.Logistics;

namespace SyvaVan.Common.Validation.Logistics
{
	/// <summary>
	/// This class validates the VehicleCheckSetting data
	/// </summary>
	public sealed class VehicleCheckSettingValidator : AbstractValidator<VehicleCheckSettingFullDTO>
	{
		public VehicleCheckSettingValidator()
		{
			RuleSet(ValidationLevel.Basic.ToString(), () =>
			{
				RuleFor(x => x.Order).GreaterThanOrEqualTo(1);
				RuleFor(x => x.Description).Length(1, 100);				
			});
		}
	}
}
