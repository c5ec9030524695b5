using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.Inventory.CustomValidation
{
    /// <summary>
    /// Property rule that rejects a pack GIAI code that another pack already has. The client
    /// supplies the implementation.
    /// </summary>
    public interface IPackGIAICodeValidator : IPropertyValidator
    {
    }
}
