using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.Core.CustomValidation
{
    /// <summary>
    /// Property rule that rejects a role description that another role already has. The client
    /// supplies the implementation.
    /// </summary>
    public interface IRoleDescriptionValidator : IPropertyValidator
    {
    }
}
