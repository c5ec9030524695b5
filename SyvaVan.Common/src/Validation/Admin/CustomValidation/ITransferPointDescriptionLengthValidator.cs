using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.Admin.CustomValidation
{
    /// <summary>
    /// Property rule that rejects a transfer point description longer than the site allows. The
    /// client supplies the implementation.
    /// </summary>
    public interface ITransferPointDescriptionLengthValidator : IPropertyValidator
    {
    }
}
