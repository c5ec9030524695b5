using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.Autoclave.CustomValidation
{
    /// <summary>
    /// Property rule that rejects an autoclave external machine reference that another autoclave
    /// already uses. The client supplies the implementation.
    /// </summary>
    public interface IAutoclaveExternalNameValidator : IPropertyValidator
    {
    }
}
