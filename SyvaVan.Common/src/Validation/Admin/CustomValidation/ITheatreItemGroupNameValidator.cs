using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.Admin.CustomValidation
{
    /// <summary>
    /// Property rule that rejects a theatre item group name that another group already has. The
    /// client supplies the implementation.
    /// </summary>
    public interface ITheatreItemGroupNameValidator : IPropertyValidator
    {
    }
}
