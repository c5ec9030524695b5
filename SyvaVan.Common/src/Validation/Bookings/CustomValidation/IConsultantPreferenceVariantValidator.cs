using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.Bookings.CustomValidation
{
    /// <summary>
    /// Property rule that rejects a consultant preference variant that another preference already
    /// uses. The client supplies the implementation.
    /// </summary>
    public interface IConsultantPreferenceVariantValidator : IPropertyValidator
    {
    }
}
