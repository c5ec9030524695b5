/*
 * Validates a vehicle, with every rule in the Basic rule set. Registration gets built-in checks
 * plus the injected IVehicleRegistrationValidator.
 */
using FluentValidation;

using SyvaVan.Common.TransferObjects.Logistics;
using SyvaVan.Common.Validation.Logistics.CustomValidation;

namespace SyvaVan.Common.Validation.Logistics
{
	/// <summary>
	/// This class validates the Vehicle data
	/// </summary>
	public sealed class VehicleValidator : AbstractValidator<VehicleFullDTO>
	{
		public VehicleValidator(IVehicleRegistrationValidator vehicleRegistrationValidator)
		{
			RuleSet(ValidationLevel.Basic.ToString(),
			        () =>
			        {
				        RuleFor(t => t.Make).NotEmpty().Length(1, 128);
				        RuleFor(t => t.VehicleModel).NotEmpty().Length(1, 128);
				        RuleFor(t => t.Registration).NotEmpty().Length(1, 10);
				        // Both bounds are exclusive, so 0 and 100000 fail.
				        RuleFor(t => t.MaximumWeight).GreaterThan(0).LessThan(100000);
				        RuleFor(t => t.VehicleWeight).GreaterThan(0).LessThan(100000);
				        RuleFor(t => t.CheckTypeId).NotNull().NotEqual(System.Guid.Empty);
				        // This second rule on Registration runs separately from the NotEmpty and
				        // Length rule above, so both can report errors.
				        RuleFor(t => t.Registration).SetValidator(vehicleRegistrationValidator);
			        });
		}
	}
}
