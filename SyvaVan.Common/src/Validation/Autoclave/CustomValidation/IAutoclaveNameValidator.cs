using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.Autoclave.CustomValidation
{
    /// <summary>
    /// Property rule that rejects an autoclave name that another autoclave already has. The client
    /// supplies the implementation.
    /// </summary>
    public interface IAutoclaveNameValidator : IPropertyValidator
    {
    }
}
