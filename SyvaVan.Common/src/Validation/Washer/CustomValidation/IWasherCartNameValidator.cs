using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.Washer.CustomValidation
{
    /// <summary>
    /// Property rule that rejects a washer cart name that another cart already has. The client
    /// supplies the implementation.
    /// </summary>
    public interface IWasherCartNameValidator : IPropertyValidator
    {
    }
}
