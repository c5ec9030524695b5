using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.Autoclave.CustomValidation
{
    /// <summary>
    /// Property rule that rejects an autoclave trolley name that another trolley already has. The
    /// client supplies the implementation.
    /// </summary>
    public interface IAutoclaveTrolleyNameValidator : IPropertyValidator
    {
    }
}
