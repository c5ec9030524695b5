using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.Core.CustomValidation
{
    /// <summary>
    /// Property rule that rejects an external service identifier code that another service already
    /// has. The client supplies the implementation.
    /// </summary>
    public interface IExternalServiceIdentifierCodeValidator : IPropertyValidator
    {
    }
}
