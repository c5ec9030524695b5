using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.Core.CustomValidation
{
    /// <summary>
    /// Property rule that rejects a system settings update that turns on automatic trolley site
    /// moves when the trolley sites are not confirmed. The client supplies the implementation.
    /// </summary>
    public interface ITrolleySiteValidator : IPropertyValidator
    {
    }
}
