using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.Transport.CustomValidation
{
    /// <summary>
    /// Property rule that rejects a schedule start date and time that is not valid for the
    /// schedule. The client supplies the implementation.
    /// </summary>
    public interface IScheduleStartDateTimeValidator : IPropertyValidator
    {
    }
}
