using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.Core.CustomValidation
{
    /// <summary>
    /// Property rule that rejects a new password the login has used before. The client supplies
    /// the implementation.
    /// </summary>
    public interface IPreviousPasswordValidator : IPropertyValidator
    {
    }
}
