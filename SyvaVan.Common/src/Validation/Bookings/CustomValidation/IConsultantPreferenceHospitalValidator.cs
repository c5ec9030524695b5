using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.Bookings.CustomValidation
{
    /// <summary>
    /// Property rule that rejects a consultant preference hospital that another preference already
    /// uses. The client supplies the implementation.
    /// </summary>
    public interface IConsultantPreferenceHospitalValidator : IPropertyValidator
    {
    }
}
