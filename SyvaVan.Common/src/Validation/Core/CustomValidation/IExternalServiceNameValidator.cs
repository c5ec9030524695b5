using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.Core.CustomValidation
{
    /// <summary>
    /// Property rule that rejects an external service name that another service already has. The
    /// client supplies the implementation.
    /// </summary>
    public interface IExternalServiceNameValidator : IPropertyValidator
    {
    }
}
