using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.Stock.CustomValidation
{
    /// <summary>
    /// Property rule that rejects a stock supplier name that another supplier already has. The
    /// client supplies the implementation.
    /// </summary>
    public interface IStockSupplierNameValidator : IPropertyValidator
    {
    }
}
