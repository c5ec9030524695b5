using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.Bookings.CustomValidation
{
    /// <summary>
    /// Property rule that rejects a consultant preference that would duplicate an existing one. The
    /// client supplies the implementation.
    /// </summary>
    public interface IConsultantPreferenceDuplicateValidator : IPropertyValidator
    {
    }
}
