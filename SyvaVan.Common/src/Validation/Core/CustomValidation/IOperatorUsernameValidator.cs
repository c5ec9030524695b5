using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.Core.CustomValidation
{
    /// <summary>
    /// Property rule that rejects an operator username that another operator already has. The
    /// client supplies the implementation.
    /// </summary>
    public interface IOperatorUsernameValidator : IPropertyValidator
    {
    }
}
