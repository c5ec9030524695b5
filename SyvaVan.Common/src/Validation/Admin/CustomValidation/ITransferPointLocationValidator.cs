using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.Admin.CustomValidation
{
    /// <summary>
    /// Property rule that rejects a transfer point location that another transfer point already
    /// has. The client supplies the implementation.
    /// </summary>
    public interface ITransferPointLocationValidator : IPropertyValidator
    {
    }
}
