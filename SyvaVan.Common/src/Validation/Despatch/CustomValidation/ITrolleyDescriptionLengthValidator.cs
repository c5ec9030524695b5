using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.Despatch.CustomValidation
{
    /// <summary>
    /// Property rule that rejects a trolley description longer than the site allows. The client
    /// supplies the implementation.
    /// </summary>
    public interface ITrolleyDescriptionLengthValidator : IPropertyValidator
    {
    }
}
