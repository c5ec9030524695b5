using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.Theatre.CustomValidation
{
    /// <summary>
    /// Property rule that rejects a theatre product type name that another type already has. The
    /// client supplies the implementation.
    /// </summary>
    public interface ITheatreProductTypeNameValidator : IPropertyValidator
    {
    }
}
