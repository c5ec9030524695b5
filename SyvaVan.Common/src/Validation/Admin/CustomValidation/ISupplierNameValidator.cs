using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.Admin.CustomValidation
{
    /// <summary>
    /// Property rule that rejects a supplier name that another supplier already has. The client
    /// supplies the implementation.
    /// </summary>
    public interface ISupplierNameValidator : IPropertyValidator
    {
    }
}
