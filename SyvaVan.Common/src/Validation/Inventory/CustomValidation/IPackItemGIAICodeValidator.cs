using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.Inventory.CustomValidation
{
    /// <summary>
    /// Property rule that rejects a pack item GIAI code that another item already has. The client
    /// supplies the implementation.
    /// </summary>
    public interface IPackItemGIAICodeValidator : IPropertyValidator
    {
    }
}
