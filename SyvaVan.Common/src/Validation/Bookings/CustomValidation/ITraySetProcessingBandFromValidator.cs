using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.Bookings.CustomValidation
{
    /// <summary>
    /// Property rule that rejects a processing band lower bound that another band already has. The
    /// client supplies the implementation.
    /// </summary>
    public interface ITraySetProcessingBandFromValidator : IPropertyValidator
    {
    }
}
