using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.Stock.CustomValidation
{
    /// <summary>
    /// Property rule that rejects an area and store level combination that is already taken. The
    /// client supplies the implementation.
    /// </summary>
    public interface IStoreLocationLevelValidator : IPropertyValidator
    {
    }
}
