using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.Inventory.CustomValidation
{
    /// <summary>
    /// Property rule that rejects a stock user code that another stock item already has. The client
    /// supplies the implementation.
    /// </summary>
    public interface IStockUserCodeValidator : IPropertyValidator
    {
    }
}
