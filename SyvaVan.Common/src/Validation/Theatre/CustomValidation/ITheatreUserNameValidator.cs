using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.Theatre.CustomValidation
{
    /// <summary>
    /// Property rule that rejects a theatre user name that another user already has. The client
    /// supplies the implementation.
    /// </summary>
    public interface ITheatreUserNameValidator : IPropertyValidator
    {
    }
}
