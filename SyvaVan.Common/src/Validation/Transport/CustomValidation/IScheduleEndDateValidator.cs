using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.Transport.CustomValidation
{
    /// <summary>
    /// Property rule that rejects a schedule end date that is not after the start date and time.
    /// The client supplies the implementation.
    /// </summary>
    public interface IScheduleEndDateValidator : IPropertyValidator
    {
    }
}
