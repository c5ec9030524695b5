using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.Core.CustomValidation
{
    /// <summary>
    /// Property rule that rejects a site location description that another site already has. The
    /// client supplies the implementation.
    /// </summary>
    public interface ISiteLocationDescriptionValidator : IPropertyValidator
    {
    }
}
