using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.Core.CustomValidation
{
    /// <summary>
    /// Property rule that rejects an operator packer reference that another operator already has.
    /// The client supplies the implementation.
    /// </summary>
    public interface IOperatorPackerRefValidator : IPropertyValidator
    {
    }
}
