using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.Admin.CustomValidation
{
    /// <summary>
    /// Property rule that rejects a pack item group description that another group already has.
    /// The client supplies the implementation.
    /// </summary>
    public interface IPackItemGroupDescriptionValidator : IPropertyValidator
    {
    }
}
