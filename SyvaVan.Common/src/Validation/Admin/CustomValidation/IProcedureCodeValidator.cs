using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.Admin.CustomValidation
{
    /// <summary>
    /// Property rule that rejects a procedure code that another procedure already has. The client
    /// supplies the implementation.
    /// </summary>
    public interface IProcedureCodeValidator : IPropertyValidator
    {
    }
}
