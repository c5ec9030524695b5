using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.Stock.CustomValidation
{
    /// <summary>
    /// Property rule that rejects a stock item product code that another item already has. The
    /// client supplies the implementation.
    /// </summary>
    public interface IStockItemProductCodeValidator : IPropertyValidator
    {
    }
}
