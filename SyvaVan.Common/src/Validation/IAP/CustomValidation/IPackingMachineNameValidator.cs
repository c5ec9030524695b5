using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.IAP.CustomValidation
{
    /// <summary>
    /// Property rule that rejects a packing machine name that another machine already has. The
    /// client supplies the implementation.
    /// </summary>
    public interface IPackingMachineNameValidator : IPropertyValidator
    {
    }
}
