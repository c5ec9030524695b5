using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.Despatch.CustomValidation
{
    /// <summary>
    /// Property rule that rejects a trolley alternative code that another trolley already has. The
    /// client supplies the implementation.
    /// </summary>
    public interface ITrolleyAlternativeCodeValidator : IPropertyValidator
    {
    }
}
