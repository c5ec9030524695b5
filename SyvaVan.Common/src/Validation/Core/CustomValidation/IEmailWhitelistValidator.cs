using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.Core.CustomValidation
{
    /// <summary>
    /// Property rule that rejects a contact email address that is not on the whitelist. The client
    /// supplies the implementation.
    /// </summary>
    public interface IEmailWhitelistValidator : IPropertyValidator
    {
    }
}
