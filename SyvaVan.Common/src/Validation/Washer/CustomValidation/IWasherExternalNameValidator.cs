using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.Washer.CustomValidation
{
    /// <summary>
    /// Property rule that rejects a washer external machine reference that another washer already
    /// uses. The client supplies the implementation.
    /// </summary>
    public interface IWasherExternalNameValidator : IPropertyValidator
    {
    }
}
