using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.Despatch.CustomValidation
{
    /// <summary>
    /// Property rule that rejects a trolley display name that another trolley already has. The
    /// client supplies the implementation.
    /// </summary>
    public interface ITrolleyUniqueDisplayNameValidator : IPropertyValidator
    {
    }
}
