using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.Core.CustomValidation
{
    /// <summary>
    /// Property rule that rejects an old password that is not the login's current password. The
    /// client supplies the implementation.
    /// </summary>
    public interface IOldPasswordValidator : IPropertyValidator
    {
    }
}
