using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.Bookings.CustomValidation
{
    /// <summary>
    /// Property rule that rejects a manual appointment reference that another booking already has.
    /// The client supplies the implementation.
    /// </summary>
    public interface IManualAppointmentReferenceValidator : IPropertyValidator
    {
    }
}
