using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.Inventory.CustomValidation
{
    /// <summary>
    /// Property rule that rejects a non-conformance log number that is already used. The client
    /// supplies the implementation.
    /// </summary>
    public interface INonConformanceLogNumberValidator : IPropertyValidator
    {
    }
}
