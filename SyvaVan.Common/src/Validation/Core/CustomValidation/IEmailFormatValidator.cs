using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.Core.CustomValidation
{
    /// <summary>
    /// Property rule that rejects a contact email address that is not well formed. The client
    /// supplies the implementation.
    /// </summary>
    public interface IEmailFormatValidator : IPropertyValidator
    {
    }
}
