using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.Core.CustomValidation
{
    /// <summary>
    /// Property rule that rejects a site location short code that another site already has. The
    /// client supplies the implementation.
    /// </summary>
    public interface ISiteLocationShortCodeValidator : IPropertyValidator
    {
    }
}
