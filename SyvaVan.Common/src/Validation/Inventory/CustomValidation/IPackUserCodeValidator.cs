using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.Inventory.CustomValidation
{
    /// <summary>
    /// Property rule that rejects a pack user code that another pack already has. The client
    /// supplies the implementation.
    /// </summary>
    public interface IPackUserCodeValidator : IPropertyValidator
    {
    }
}
