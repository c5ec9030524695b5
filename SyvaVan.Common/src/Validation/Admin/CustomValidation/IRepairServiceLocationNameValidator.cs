using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.Admin.CustomValidation
{
    /// <summary>
    /// Property rule that rejects a repair service location name that another location already has.
    /// The client supplies the implementation.
    /// </summary>
    public interface IRepairServiceLocationNameValidator : IPropertyValidator
    {
    }
}
