using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.Stock.CustomValidation
{
    /// <summary>
    /// Property rule that rejects a stock area location name that another location already has. The
    /// client supplies the implementation.
    /// </summary>
    public interface IStockAreaLocationNameValidator : IPropertyValidator
    {
    }
}
