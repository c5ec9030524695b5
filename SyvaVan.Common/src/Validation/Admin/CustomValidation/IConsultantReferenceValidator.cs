using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.Admin.CustomValidation
{
    /// <summary>
    /// Property rule that rejects a consultant reference that another consultant already has. The
    /// client supplies the implementation.
    /// </summary>
    public interface IConsultantReferenceValidator : IPropertyValidator
    {
    }
}
