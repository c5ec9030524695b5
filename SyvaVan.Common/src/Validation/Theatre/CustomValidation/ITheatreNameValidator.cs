using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.Theatre.CustomValidation
{
    /// <summary>
    /// Property rule that rejects a theatre name that another theatre already has. The client
    /// supplies the implementation.
    /// </summary>
    public interface ITheatreNameValidator : IPropertyValidator
    {
    }
}
