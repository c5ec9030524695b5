using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.Inventory.CustomValidation
{
    /// <summary>
    /// Property rule that rejects a pack description longer than the site allows. The client
    /// supplies the implementation.
    /// </summary>
    public interface IPackDescriptionLengthValidator : IPropertyValidator
    {
    }
}
