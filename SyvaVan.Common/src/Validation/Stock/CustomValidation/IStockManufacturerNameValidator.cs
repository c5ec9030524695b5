using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.Stock.CustomValidation
{
    /// <summary>
    /// Property rule that rejects a stock manufacturer name that another manufacturer already has.
    /// The client supplies the implementation.
    /// </summary>
    public interface IStockManufacturerNameValidator : IPropertyValidator
    {
    }
}
