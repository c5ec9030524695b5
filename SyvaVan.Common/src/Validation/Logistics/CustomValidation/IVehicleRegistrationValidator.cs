using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.Logistics.CustomValidation
{
    /// <summary>
    /// Property rule that rejects a vehicle registration that another vehicle already has. The
    /// client supplies the implementation.
    /// </summary>
    public interface IVehicleRegistrationValidator : IPropertyValidator
    {
    }
}
