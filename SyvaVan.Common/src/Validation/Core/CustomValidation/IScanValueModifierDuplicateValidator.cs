using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.Core.CustomValidation
{
    /// <summary>
    /// Property rule that rejects a scan value prefix and suffix pair that another modifier already
    /// has. The client supplies the implementation.
    /// </summary>
    public interface IScanValueModifierDuplicateValidator : IPropertyValidator
    {
    }
}
