using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.Washer.CustomValidation
{
    /// <summary>
    /// Property rule that rejects a washer name that another washer already has. The client
    /// supplies the implementation.
    /// </summary>
    public interface IWasherNameValidator : IPropertyValidator
    {
    }
}
